using CpsHelper.Spec;
using Selnovia.Lib;
using ZenveRel.Model.Spec;
using ZenveRel.Utils;

namespace ZenveRel.Tests;

public class FrameHelperTests
{
    [Fact]
    public void Checksum_is_the_byte_sum_mod_256_in_hex()
    {
        // 0x16 + 0xAA + 0xAA = 0x16A; keeping the low byte gives 0x6A, from the hex text and from
        // the byte array alike.
        Assert.Equal("6A", ConvertMethods.StrToHEX(ConvertMethods.CheckDigit("16AAAA")));
        Assert.Equal("6A", ConvertMethods.StrToHEX(ConvertMethods.CheckDigit2(new byte[] { 0x16, 0xAA, 0xAA })));
    }

    [Fact]
    public void ToHex_writes_a_decimal_text_as_hex_of_the_given_width()
    {
        // Decimal 261 is 0x105, padded on the left to four digits; decimal 60 is 0x3C in two.
        Assert.Equal("0105", "261".ToHex(4));
        Assert.Equal("3C", "60".ToHex(2));
    }

    [Fact]
    public void Remove_takes_out_the_first_byte_of_that_value_only()
    {
        // Only the leading 0xFE goes and the later one stays; a value that is absent leaves the
        // array as it was.
        Assert.Equal(new byte[] { 0x9A, 0xFE, 0x69 }, new byte[] { 0xFE, 0x9A, 0xFE, 0x69 }.Remove(0xFE));
        Assert.Equal(new byte[] { 0x01 }, new byte[] { 0x01 }.Remove(0x02));
    }

    [Fact]
    public void Crc16_is_modbus_low_byte_first_over_the_given_length()
    {
        // The CRC-16/MODBUS of the ASCII text 123456789 is 0x4B37, written here low byte first;
        // the trailing FF FF bytes lie outside the nine bytes counted.
        Assert.Equal("374B", CRCUtil.CalculateCRC16("313233343536373839FFFF", 9, 2));
    }

    [Fact]
    public void Td037_frame_check_takes_the_sum_after_the_command_byte()
    {
        // The bytes from 06 through the last 55 sum to 0x160, whose low byte is the 0x60 at index
        // 10, just before the end byte.
        var heartbeat = DataConvertUtil.HexStrTobyte("FE9A07060105555555556069");
        Assert.True(TD037Cps.PageDataCheckDigitVer(heartbeat));
        // Changing only the checksum byte must make the check fail.
        heartbeat[10] = 0x61;
        Assert.False(TD037Cps.PageDataCheckDigitVer(heartbeat));
    }

    /// <summary>
    /// FE 9A, the length of the data, the data, their sum, 69.
    /// </summary>
    private static byte[] Frame(params byte[] data) => [0xFE, 0x9A, (byte)data.Length, .. data, (byte)data.Sum(b => b), 0x69];

    [Theory]
    [InlineData("TD157")]
    [InlineData("TD186")]
    [InlineData("TD037")]
    public async Task Received_buffer_is_split_into_whole_frames_by_their_length(string model)
    {
        // dynamic lets the same members be called on the three model types.
        dynamic cps = model switch { "TD157" => new TD157Cps(), "TD186" => new TD186Cps(), _ => new TD037Cps() };
        cps.InitSerialOperationStream();
        // system ID 361 is 01 69: its low byte equals the end byte; a stray FE comes first
        var heartbeat = model == "TD037" ? Frame(0x06, 0x01, 0x69, 0x55, 0x55, 0x55, 0x55) : Frame(0x01, 0x69, 0x55, 0x55, 0x55);
        // The stray FE 00 must be skipped, and each heartbeat must end where its length byte says,
        // not at the 69 inside it.
        await cps.serial.ReciverFeedbackFunc(new byte[] { 0xFE, 0x00 }.Concat(heartbeat).Concat(heartbeat).ToArray());
        Assert.Equal(2, (int)cps.HeartbeatBagNum);
        Assert.Equal("361", (string)cps.HeartbeatBag().Item2);
    }

    [Fact]
    public async Task Td037_received_settings_and_uploads_are_kept_whole()
    {
        var cps = new TD037Cps();
        cps.InitSerialOperationStream();
        // response time 105 s is 69, the end byte
        var settings = new byte[80];
        settings[1] = 0x69;
        // The frame's length byte says 80 data bytes, so the 0x69 at data index 1 is read as a
        // value, not as the end.
        await cps.serial.ReciverFeedbackFunc(Frame(settings));
        Assert.Equal(105, ((TD037_FunctionSetting)TD037Cps.TD037_Table["FunctionSettingData"]).Extension_ResponseTime);

        // the last package of the names (50 packages), then the last of the numbers (10)
        await cps.serial.ReciverFeedbackFunc(Frame([0x1A, 0x32, 0x31, .. Enumerable.Repeat((byte)0x11, 200)]));
        await cps.serial.ReciverFeedbackFunc(Frame([0x1A, 0x0A, 0x09, .. Enumerable.Repeat((byte)0x22, 200)]));
        // Each 200-byte package lands at its index times 200: names package 49 fills from 9800,
        // while names offset 1800 stays 0 because numbers package 9 went to its own table.
        var names = (byte[])TD037Cps.TD037_Table["btnNameUPData"];
        Assert.Equal((0x11, 0x00), (names[49 * 200], names[9 * 200]));
        Assert.Equal(0x22, ((byte[])TD037Cps.TD037_Table["btnNumberUPData"])[9 * 200]);
    }

    [Fact]
    public void Heartbeat_is_lost_after_six_checks_without_a_heartbeat()
    {
        var cps = new TD157Cps();
        // A new instance with no heartbeat received answers true on five calls and false on the
        // sixth.
        for (var i = 0; i < 5; i++)
        {
            Assert.True(cps.HeartbeatBag().Item1);
        }
        Assert.False(cps.HeartbeatBag().Item1);
    }

    [Fact]
    public void Rsa_keys_encrypt_and_decrypt_the_generated_password()
    {
        // The key files and the encrypted password go to a fresh temporary folder.
        var folder = Directory.CreateTempSubdirectory("rsa").FullName;
        string privateKey = Path.Combine(folder, "private_key.pem"), publicKey = Path.Combine(folder, "public_key.pem"), data = Path.Combine(folder, "encrypted_data.pem");
        RsaHelper.GenerateKeyPair(privateKey, publicKey);
        var password = DatabaseHelper.GenerateSecurePassword(50);
        // Encrypted with the public key and read back with the private one, the 50-character
        // password must come back unchanged.
        RsaHelper.EncryptAndSaveToPem(password, publicKey, data);
        Assert.Equal(50, password.Length);
        Assert.Equal(password, RsaHelper.DecryptFromPem(data, privateKey));
    }

    [Fact]
    public void Embedded_locales_hold_both_cultures()
    {
        // Order() sorts the culture names so the check does not depend on the order of the
        // resources.
        Assert.Equal(new[] { "en-US", "zh-CN" }, EmbededUtil.GetRes().Keys.Order());
        Assert.Equal("Connect device", EmbededUtil.GetSpecifiedLocale("en-US")["ConnDevice"]);
        // A second lookup of the same locale must give the same text.
        Assert.Equal("Connect device", EmbededUtil.GetSpecifiedLocale("en-US")["ConnDevice"]);
    }

    [Fact]
    public void Bits_are_set_and_read_only_in_the_given_range()
    {
        // Bits are numbered across the array from bit 0 of byte 0: (5, 2, 0) clears bits 2 to 5 of
        // 0xFF, giving 0xC3, and (11, 4, 0xFF) sets bits 4 to 11, giving F5 0F.
        Assert.Equal(new byte[] { 0xC3, 0xFF }, DataConvertUtil.SetBits(new byte[] { 0xFF, 0xFF }, 5, 2, 0));
        Assert.Equal(new byte[] { 0xF5, 0x0F }, DataConvertUtil.SetBits(new byte[] { 0x05, 0x00 }, 11, 4, 0xFF));
        // The bit text starts with the last byte, 01 then 05, while BytesToInt reads low byte
        // first.
        Assert.Equal("0000000100000101", DataConvertUtil.GetAllBits(new byte[] { 0x05, 0x01 }, 0, 2));
        Assert.Equal(0x1234, DataConvertUtil.BytesToInt(new byte[] { 0x34, 0x12 }, 0, 2));
    }

    [Fact]
    public async Task Timer_restarted_or_stopped_calls_back_only_for_the_current_start()
    {
        var timer = new TimerService();
        int first = 0, second = 0;
        // Starting again replaces the first callback, so only the second one ever runs; the 1.5 s
        // wait after Stop leaves time for a repeat that must not come.
        timer.Start(1, () => first++);
        timer.Start(1, () => second++);
        await TestApp.WaitUntil(() => second > 0);
        timer.Stop();
        await Task.Delay(1500);
        Assert.Equal((0, 1), (first, second));
    }

    [Fact]
    public async Task Serial_port_opened_again_hands_each_read_on_once_and_a_short_reply_is_no_handshake()
    {
        using var device = new Device("TD157");
        // A fresh instance's SerialClose closes a port left open by an earlier test.
        new SerialOperationStreamUtil().SerialClose();
        int reads = 0, connects = 0;
        var serial = new SerialOperationStreamUtil
        {
            ReciverFeedbackFunc = _ => Task.FromResult(Interlocked.Increment(ref reads)),
            ConnectFunc = _ => Task.FromResult(Interlocked.Increment(ref connects)),
        };
        // Opening, closing and opening again must not leave two readers on the port.
        Assert.True(serial.SerialOpen(device.Port));
        serial.SerialClose();
        Assert.True(serial.SerialOpen(device.Port));
        await Task.Delay(300);
        var sent = device.Lines.Count(line => line.StartsWith("sent"));
        reads = 0;
        await Task.Delay(2500);
        Assert.InRange(reads, 1, device.Lines.Count(line => line.StartsWith("sent")) - sent + 1);

        // With the status set to HandShake, the heartbeats that keep arriving must not be taken as
        // a handshake reply, so ConnectFunc is never called.
        serial.serialStatus = SerialOperationStreamUtil.SerialStatus.HandShake;
        await Task.Delay(1500);
        serial.SerialClose();
        Assert.Equal(0, connects);
    }
}

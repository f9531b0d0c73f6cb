using CpsHelper.Spec;
using Selnovia.Lib;
using ZenveRel.Utils;

namespace ZenveRel.Tests;

public class FrameHelperTests
{
    [Fact]
    public void Checksum_is_the_byte_sum_mod_256_in_hex()
    {
        Assert.Equal("6A", ConvertMethods.StrToHEX(ConvertMethods.CheckDigit("16AAAA")));
        Assert.Equal("6A", ConvertMethods.StrToHEX(ConvertMethods.CheckDigit2(new byte[] { 0x16, 0xAA, 0xAA })));
    }

    [Fact]
    public void R_writes_a_decimal_text_as_hex_of_the_given_width()
    {
        Assert.Equal("0105", "261".R(4));
        Assert.Equal("3C", "60".R(2));
    }

    [Fact]
    public void Remove_takes_out_the_first_byte_of_that_value_only()
    {
        Assert.Equal(new byte[] { 0x9A, 0xFE, 0x69 }, new byte[] { 0xFE, 0x9A, 0xFE, 0x69 }.Remove(0xFE));
        Assert.Equal(new byte[] { 0x01 }, new byte[] { 0x01 }.Remove(0x02));
    }

    [Fact]
    public void Crc16_is_modbus_low_byte_first_over_the_given_length()
    {
        Assert.Equal("374B", CRCUtil.CalculateCRC16("313233343536373839FFFF", 9, 2));
    }

    [Fact]
    public void Td037_frame_check_takes_the_sum_after_the_command_byte()
    {
        var heartbeat = DataConvertUtil.HexStrTobyte("FE9A07060105555555556069");
        Assert.True(TD037Cps.PageDataCrc16Ver(heartbeat));
        heartbeat[10] = 0x61;
        Assert.False(TD037Cps.PageDataCrc16Ver(heartbeat));
    }

    [Fact]
    public void Heartbeat_is_lost_after_six_checks_without_a_heartbeat()
    {
        var cps = new TD157Cps();
        for (var i = 0; i < 5; i++)
        {
            Assert.True(cps.HeartbeatBag().Item1);
        }
        Assert.False(cps.HeartbeatBag().Item1);
    }

    [Fact]
    public void Rsa_keys_encrypt_and_decrypt_the_generated_password()
    {
        var folder = Directory.CreateTempSubdirectory("rsa").FullName;
        string privateKey = Path.Combine(folder, "private_key.pem"), publicKey = Path.Combine(folder, "public_key.pem"), data = Path.Combine(folder, "encrypted_data.pem");
        RsaHelper.GenerateKeyPair(privateKey, publicKey);
        var password = DatabaseHelper.GenerateSecurePassword(50);
        RsaHelper.EncryptAndSaveToPem(password, publicKey, data);
        Assert.Equal(50, password.Length);
        Assert.Equal(password, RsaHelper.DecryptFromPem(data, privateKey));
    }

    [Fact]
    public void Embedded_locales_hold_both_cultures()
    {
        Assert.Equal(new[] { "en-US", "zh-CN" }, EmbededUtil.GetRes().Keys.Order());
    }
}

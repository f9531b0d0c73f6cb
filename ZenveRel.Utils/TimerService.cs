/*
 * Calls a callback again and again on a thread-pool task, waiting interval seconds before each
 * call, until Stop is called. Each Start stops any earlier run and creates a new
 * CancellationTokenSource, so the old loop exits without calling back once its current delay ends.
 * The callback runs on a pool thread, not on the caller's thread.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace ZenveRel.Utils
{
    public class TimerService
    {
        private bool isRunning;
        private int intervalInSeconds;
        private Action callback;
        private Task timerTask;
        private CancellationTokenSource cancellation;

        public TimerService()
        {
            this.isRunning = false;
        }

        public void Start(int interval, System.Action callback)
        {
            if (this.isRunning)
            {
                this.Stop();
            }

            this.intervalInSeconds = interval;
            this.callback = callback;
            this.isRunning = true;
            //每次启动一个新的取消标记，停止后旧的循环不再回调
            var token = (this.cancellation = new CancellationTokenSource()).Token;

            // 使用Task来处理定时任务，并确保它不会阻塞UI线程
            this.timerTask = Task.Run(async () =>
            {
                while (!token.IsCancellationRequested)
                {
                    // The delay is not given the token, so a Stop takes effect only after the
                    // current wait ends. An interval of 0 loops without pausing. An exception
                    // thrown by the callback ends the task.
                    await Task.Delay(this.intervalInSeconds * 1000);
                    if (!token.IsCancellationRequested)
                        this.callback();
                }
            });
        }

        public void Stop()
        {
            if (this.isRunning)
            {
                // 标记为停止状态，任务在等待结束后不再回调并退出
                this.isRunning = false;
                // Cancel only marks the token; the loop sees it after its current delay.
                this.cancellation.Cancel();
            }
        }
    }
}

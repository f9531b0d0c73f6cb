using System;
using System.Threading.Tasks;

namespace ZenveRel.Utils
{
    public class TimerService
    {
        private bool isRunning;
        private int intervalInSeconds;
        private Action callback;
        private Task timerTask;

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

            // 使用Task来处理定时任务，并确保它不会阻塞UI线程
            this.timerTask = Task.Run(async () =>
            {
                while (this.isRunning)
                {
                    await Task.Delay(this.intervalInSeconds * 1000);
                    this.callback();
                }
            });
        }

        public void Stop()
        {
            if (this.isRunning)
            {
                // 标记为停止状态，任务会在完成当前操作后结束
                this.isRunning = false;
            }
        }
    }
}

// Stand-in for the maker's Awesome.Worker: runs Elapsed on a timer.
using System;
using System.Threading;
using Serilog;

namespace Awesome.Worker.Base
{
    public abstract class BaseWorker : IDisposable
    {
        private readonly string _name;
        private readonly TimeSpan _interval;
        private Timer _timer;

        protected BaseWorker(string name, TimeSpan interval, ILogger logger)
        {
            _name = name;
            _interval = interval;
            Logger = logger;
        }

        protected ILogger Logger { get; }

        public abstract void Elapsed();

        public void Start()
        {
            _timer = new Timer(Tick, null, TimeSpan.Zero, _interval);
        }

        public void Dispose()
        {
            _timer?.Dispose();
            Logger.Information("Воркер {Name} остановлен", _name);
        }

        private void Tick(object state)
        {
            try
            {
                Elapsed();
            }
            catch (Exception e)
            {
                Logger.Error(e, "Воркер {Name} выдал ошибку", _name);
            }
        }
    }
}

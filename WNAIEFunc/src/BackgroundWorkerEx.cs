/*
 * Extends BackgroundWorker with four plain boolean flags that callers set and the work code can
 * poll to pause, cancel or mark completion; this class never reads them itself.
 */
using System.ComponentModel;

namespace WNAIEFunc
{
    /// <summary>
    /// 将Backgroundworker的功能扩暂停，停止等功能。
    /// </summary>
    public class BackgroundWorkerEx : BackgroundWorker
    {
        /// <summary>
        /// Resets the suspend, cancel and finish flags to false; IsSuppended gets false from its
        /// field initializer instead.
        /// </summary>
        public BackgroundWorkerEx()
        {
            IsSuspend = false;
            IsCancel = false;
            IsFinish = false;
        }

        private bool _bIsSuppend = false;

        /// <summary>
        /// Backed by its own field, so it changes independently of IsSuspend.
        /// </summary>
        public bool IsSuppended
        {
            set { _bIsSuppend = value; }
            get { return _bIsSuppend; }
        }

        private bool _bIsSuspend;
        /// <summary>
        /// 是否挂起 
        /// </summary>
        public bool IsSuspend
        {
            set { _bIsSuspend = value; }
            get { return _bIsSuspend; }
        }
        
        /// <summary>
        /// The setter only stores the value; it does not call CancelAsync or change the base
        /// class's CancellationPending.
        /// </summary>
        private bool _bIsCancel;
        /// <summary>
        /// 是否取消
        /// </summary>
        public bool IsCancel
        {
            set { _bIsCancel = value; }
            get { return _bIsCancel; }
        }

        private bool _bIsFinish;
        /// <summary>
        /// 是否已完成
        /// </summary>
        public bool IsFinish
        {
            set { _bIsFinish = value; }
            get { return _bIsFinish; }
        }
    }
}

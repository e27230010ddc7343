using System.ComponentModel;
using System.Threading;

namespace ADLockouts {
	public class AbortableBackgroundWorker : BackgroundWorker {

		protected Thread workerThread;

		protected override void OnDoWork(DoWorkEventArgs e) {
			// Records the running thread so Abort can target it.
			workerThread = Thread.CurrentThread;

			try {
				base.OnDoWork(e);
			} catch( ThreadAbortException ) {
				// This reports the run as cancelled rather than failed.
				e.Cancel = true; //We must set Cancel property to true!
				Thread.ResetAbort(); //Prevents ThreadAbortException propagation
			} finally {
				// The thread goes back to its pool, so an Abort after the work has ended leaves it alone.
				workerThread = null;
			}
		}

		public virtual void Abort() {
			if( workerThread != null ) {
				workerThread.Abort();
				// Cleared so a repeated Abort does nothing.
				workerThread = null;
			}
		}

	}
}

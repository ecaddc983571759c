/*
 * Shows notices to the user as Android toasts, choosing a short or long toast from a timeout in
 * milliseconds. Only ShowError posts through a handler on the main looper, created on first use,
 * so it can be called from a background thread. The other methods show the toast directly on the
 * calling thread.
 */
using Android.OS;
using Android.Widget;

namespace Dicom.BELLAVANReceiveSmart.Droid {
	public class Messages {
		Handler _handler;
		public Handler Handler {
			get {
				if(this._handler == null) {
					this._handler = new Handler(BELLAVANReceiveSmartApp.Context.MainLooper);
				}
				return this._handler;
			}
		}

		public void ShowToast(string text, int timeout = 1000) {
			Toast.MakeText(BELLAVANReceiveSmartApp.Context, text, this.GetToastLength(timeout)).Show();
		}

		public void ShowMessage(string text) {
			Toast.MakeText(BELLAVANReceiveSmartApp.Context, text, ToastLength.Long).Show();
		}

		public void Dismiss() {
		}

		public void ShowError(string text, int timeout = 1000) {
			this.Handler.Post(() => {
				Toast.MakeText(BELLAVANReceiveSmartApp.Context, text, this.GetToastLength(timeout)).Show();
			});
		}

		public void ShowStatus(string text, int timeout) {
			Toast.MakeText(BELLAVANReceiveSmartApp.Context, text, this.GetToastLength(timeout)).Show();
		}

		public ToastLength GetToastLength(int duration) {
			// Timeouts up to 2500 ms give a short toast: 1000 gives Short and 3000 gives Long.
			return duration <= 2500 ? ToastLength.Short : ToastLength.Long;
		}
	}
}

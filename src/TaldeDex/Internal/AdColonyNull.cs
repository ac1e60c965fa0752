/*
 * Implements IAdColony with empty bodies: Init does nothing, both show calls return true, and both
 * readiness checks return false.
 */
using UnityEngine;

namespace TaldeDex.Internal {
	class AdColonyNull : IAdColony {

		public AdColonyNull() {
		}

		public void Init() {
		}

		public bool ShowVideoAd(string placement) {
			return true;
		}

		public bool ShowV4VCAd(string placement) {
			return true;
		}

		public bool IsVideoAdRead(string placement) {
			return false;
		}

		public bool IsV4VCAdReady(string placement) {
			return false;
		}
	}
}

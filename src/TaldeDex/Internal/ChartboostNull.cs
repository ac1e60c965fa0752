/*
 * Implements IChartboost with empty bodies: Init and both cache calls do nothing, both show calls
 * return true, and both readiness checks return false for every placement.
 */
using UnityEngine;

namespace TaldeDex.Internal {
	class ChartboostNull : IChartboost {

		public ChartboostNull() {
		}

		public void Init() {
		}

		public bool ShowInterstitial(string placement) {
			return true;
		}

		public bool ShowRewardedVideo(string placement) {
			return true;
		}

		public void CacheInterstitial(string placement) {
		}

		public void CacheRewardedVideo(string placement) {
		}

		public bool IsInterstitialReady(string placement) {
			return false;
		}

		public bool IsRewardedVideoReady(string placement) {
			return false;
		}
	}
}

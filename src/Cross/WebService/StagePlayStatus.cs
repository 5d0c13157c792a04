/*
 * Times one stage play from Play until Finish and posts the result through
 * Service.AddStageHistoryPlay. If the object is disabled or destroyed, or the app quits mid-play,
 * it posts an Interruption record instead. The play flag makes each Play produce at most one
 * report.
 */
namespace Cross.WebService {
	using UnityEngine;

	using System;

	public class StagePlayStatus : MonoBehaviour {
		private int stageId = 0;
		private int stageVer = 0;
		private float time = 0f;

		private Action update = null;

		private bool interruption = false;

		private bool play = false;

		public StagePlayStatus() {
		}

		public void Play(int stageId, int stageVer) {
			this.stageId	= stageId;
			this.stageVer	= stageVer;
			this.time			= 0f;

			this.interruption = false;

			// Removing before adding keeps Timer subscribed once even if Play is called again
			// mid-play.
			update -= Timer;
			update += Timer;

			play = true;
		}

		private void Update() {
			if (null != update) {
				update();
			}
		}

		/// <summary>
		/// Accumulates frame time only while Update invokes it through the update delegate.
		/// </summary>
		private void Timer() {
			this.time += Time.deltaTime;
		}

		public void Finish(bool result) {
			Finish(stageId, stageVer, result ? Service.StageResultType.Success : Service.StageResultType.Failure, 0, 0, 0, 0, 0);
		}

		public void Finish(int stageId, int stageVer, Service.StageResultType resultType, int int01, int int02, int int03, int int04, int int05) {
			if (!play) {
				return;
			}

			play = false;
			update = null;

			// Elapsed time is truncated to whole seconds, so 12.7 becomes 12.
			Service.AddStageHistoryPlay(stageId, stageVer, (int)time, resultType, int01, int02, int03, int04, int05, null, null, null);
		}

		private void Interruption() {
			if (!play) {
				return;
			}

			play = false;

			if (interruption) {
				return;
			}

			interruption = true;

			Service.AddStageHistoryPlay(stageId, stageVer, (int)time, Service.StageResultType.Interruption, 0, 0, 0, 0, 0, null, null, null);
		}

		private void OnDestroy() {
			Interruption();
		}

		private void OnDisable() {
			Interruption();
		}

		private void OnApplicationQuit() {
			Interruption();
		}
	}
}

/*
 * Posts a Facebook feed entry whose name and description are copied from the Japanese or US text
 * fields, chosen by Utility.Japanese.
 */
namespace Cross {
	using UnityEngine;



	public class FacebookFeedButton : MonoBehaviour {
		[SerializeField] protected string linkName;
		[SerializeField] protected string linkDescription;
		[SerializeField] protected string imageUrl;
		[SerializeField] protected bool errorDialog;

		public string jpTitle = string.Empty;
		public string jpText = string.Empty;
		public string usTitle = string.Empty;
		public string usText = string.Empty;


		private void OnValidate() {
			Set();
		}

		private void OnEnable() {
			Set();
		}

		private void Set() {
			if (Utility.Japanese) {
				linkName			= jpTitle;
				linkDescription	= jpText;
			}
			else {
				linkName			= usTitle;
				linkDescription	= usText;
			}
		}

		protected virtual void OnClick() {
			// Set runs again here so the language at click time wins over the one seen at enable
			// or validation.
			Set();
			FacebookManager.Feed(linkName, linkDescription, imageUrl, Callback);
		}

		private void Callback(FBResult result) {
			Debug.Log("FacebookFeedButton.Callback");
		}
	}
}

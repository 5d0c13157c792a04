/*
 * Wraps the game's user and history endpoints as static calls that post form fields to fixed URLs
 * built from one base address. Each endpoint has layered overloads, and the shortest fills in
 * device id, country, version and model from Utility. The longest builds a JsonOperation through
 * JsonManager.Create with alternating field names and values, starts it, and returns it. The user
 * calls parse the reply into a User and cache a copy in Service.User.
 */
namespace Cross.WebService {
	using UnityEngine;

	using System;

	using Cross;
	using Cross.WebService.HttpService;

	/// <summary>
	/// Form field names sent to the server; each constant is paired with its value in the
	/// JsonManager.Create argument lists.
	/// </summary>
	public class Post {
		public const string DeviceId			= "deviceId";
		public const string CountryCode = "countryCode";
		public const string UserName	= "userName";
		public const string AppVer		= "appVer";
		public const string Model			= "model";
		public const string StageId		= "stageId";
		public const string StageVer	= "stageVer";
		public const string PlayTime	= "playTime";
		public const string ResultType	= "resultType";
		public const string Int01		= "int01";
		public const string Int02		= "int02";
		public const string Int03		= "int03";
		public const string Int04		= "int04";
		public const string Int05		= "int05";
	}


	/// <summary>
	/// Shape of the user reply read by GetJson&lt;User&gt; in the three user calls.
	/// </summary>
	[Serializable]
	public class User : UtilityJsonObject {
		public string deviceId;
		public string countryCode;
		public string userName;
		public string resisteredId;

		public User() {

		}

		public User(string deviceId, string countryCode, string userName, string resisteredId) {
			this.deviceId		= deviceId;
			this.countryCode= countryCode;
			this.userName		= userName;
			this.resisteredId= resisteredId;
		}
	}


	public class Service {
		/// <summary>
		/// The server's address, read once from the setting CROSS_WEBSERVICE_ADDRESS.
		/// </summary>
		private static readonly string Address = Environment.GetEnvironmentVariable("CROSS_WEBSERVICE_ADDRESS") ?? "http://203.0.113.10:8080";
		private static readonly string UrlUser			= Address + "/brickbusterweb/rest/user/register";
		private static readonly string UrlLogin			= Address + "/brickbusterweb/rest/user/login";
		private static readonly string UrlName			= Address + "/brickbusterweb/rest/user/updateUserName";
		private static readonly string UrlStageHis	= Address + "/brickbusterhistoryweb/rest/history/addStageHistoryPlay";
		private static readonly string UrlStageCont	= Address + "/brickbusterhistoryweb/rest/history/updateStageHistoryContinue";
		private static readonly string UrlUserDaily	= Address + "/brickbusterhistoryweb/rest/history/updateUserDailyHistory";

		public Service() {
		}

		/// <summary>
		/// Last user parsed from a user reply; it stays null until one succeeds and is replaced,
		/// not merged, on each later one.
		/// </summary>
		public static User User {
			get;
			private set;
		}

		#region UserRegister

		public static JsonOperation UserRegister(Action<User> result) {
			// The wrapper tolerates a null operation or an unparsed reply, caching only a real
			// user but always calling result, possibly with null.
			Action<JsonOperation> success = jo => {
				User user = null;
				if (null != jo) {
					user = jo.GetJson<User>();
				}

				if (null != user) {
					// A fresh User is stored so Service.User does not share the instance returned
					// by the parser.
					Service.User = new User(user.deviceId, user.countryCode, user.userName, user.resisteredId);
				}

				if (null != result) {
					result(user);
				}
			};

			// The wrapper is passed in the last, finally, slot, with no separate success or
			// failure handler.
			return UserRegister(null, null, success);
		}


		public static JsonOperation UserRegister(Action<JsonOperation> success, Action<JsonOperation> failure, Action<JsonOperation> @finally) {
			// Registration sends an empty user name along with this device's id, country code,
			// version code and model.
			return UserRegister(Utility.DeviceId, Utility.CountryCode, string.Empty, Utility.VersionCode, Utility.DeviceModel, success, failure, @finally);
		}


		public static JsonOperation UserRegister(string deviceId, string countryCode, string userName, int appVer, string model, Action<JsonOperation> success, Action<JsonOperation> failure, Action<JsonOperation> @finally) {
			// Arguments after the callbacks are name and value pairs, so numbers are sent as their
			// decimal text.
			JsonOperation jo = JsonManager.Create(UrlUser, success, failure, @finally
																						, Post.DeviceId	, deviceId
																						, Post.CountryCode, countryCode
																						, Post.UserName	, userName
																						, Post.AppVer		, appVer.ToString()
																						, Post.Model		, model
			);

			// The operation is started before being returned, so callers get a handle to a request
			// already under way.
			jo.Start();

			return jo;
		}

		#endregion


		#region UserLogin

		public static JsonOperation UserLogin(Action<User> result) {
			Action<JsonOperation> success = jo => {
				User user = null;
				if (null != jo) {
					user = jo.GetJson<User>();
				}

				if (null != user) {
					Service.User = new User(user.deviceId, user.countryCode, user.userName, user.resisteredId);
				}

				if (null != result) {
					result(user);
				}
			};

			// As with registration, the wrapper goes in the finally slot.
			return UserLogin(null, null, success);
		}


		public static JsonOperation UserLogin(Action<JsonOperation> success, Action<JsonOperation> failure, Action<JsonOperation> @finally) {
			return UserLogin(Utility.DeviceId, Utility.VersionCode, success, failure, @finally);
		}


		public static JsonOperation UserLogin(string deviceId, int appVer, Action<JsonOperation> success, Action<JsonOperation> failure, Action<JsonOperation> @finally) {
			JsonOperation jo = JsonManager.Create(UrlLogin, success, failure, @finally
																						, Post.DeviceId	, deviceId
																						, Post.AppVer		, appVer.ToString()
			);

			jo.Start();

			return jo;
		}

		#endregion


		#region UpdateUserName

		public static JsonOperation UpdateUserName(string userName, Action<User> result) {
			Action<JsonOperation> success = jo => {
				User user = null;
				if (null != jo) {
					user = jo.GetJson<User>();
				}

				if (null != user) {
					Service.User = new User(user.deviceId, user.countryCode, user.userName, user.resisteredId);
				}

				if (null != result) {
					result(user);
				}
			};

			// The name given here is sent with this device's id; the reply user replaces the
			// cached one.
			return UpdateUserName(userName, null, null, success);
		}


		public static JsonOperation UpdateUserName(string userName, Action<JsonOperation> success, Action<JsonOperation> failure, Action<JsonOperation> @finally) {
			return UpdateUserName(Utility.DeviceId, userName, success, failure, @finally);
		}


		public static JsonOperation UpdateUserName(string deviceId, string userName, Action<JsonOperation> success, Action<JsonOperation> failure, Action<JsonOperation> @finally) {
			JsonOperation jo = JsonManager.Create(UrlName, success, failure, @finally
																						, Post.DeviceId	, deviceId
																						, Post.UserName	, userName
			);

			jo.Start();

			return jo;
		}

		#endregion


		#region AddStageHistoryPlay

		/// <summary>
		/// Sends one play record: stage id and version, play time in whole seconds as counted by
		/// StagePlayStatus, the result type and five free integer fields.
		/// </summary>
		public static JsonOperation AddStageHistoryPlay(int stageId, int stageVer, int playTime, StageResultType resultType, int int01, int int02, int int03, int int04, int int05, Action<JsonOperation> success, Action<JsonOperation> failure, Action<JsonOperation> @finally) {
			// The result type goes out as its enum number, for example Interruption as 3.
			JsonOperation jo = JsonManager.Create(UrlStageHis, success, failure, @finally
																						, Post.StageId	, stageId.ToString()
																						, Post.StageVer	, stageVer.ToString()
																						, Post.PlayTime	, playTime.ToString()
																						, Post.ResultType	, ((int)resultType).ToString()
																						, Post.Int01	, int01.ToString()
																						, Post.Int02	, int02.ToString()
																						, Post.Int03	, int03.ToString()
																						, Post.Int04	, int04.ToString()
																						, Post.Int05	, int05.ToString()
			);

			jo.Start();

			return jo;
		}

		#endregion


		#region UpdateStageHistoryContinue

		/// <summary>
		/// Sends only the stage id and version, with no play time or result.
		/// </summary>
		public static JsonOperation UpdateStageHistoryContinue(int stageId, int stageVer, Action<JsonOperation> success, Action<JsonOperation> failure, Action<JsonOperation> @finally) {
			JsonOperation jo = JsonManager.Create(UrlStageCont, success, failure, @finally
																						, Post.StageId	, stageId.ToString()
																						, Post.StageVer	, stageVer.ToString()
			);

			jo.Start();

			return jo;
		}

		#endregion


		#region UpdateUserDailyHistory

		public static JsonOperation UpdateUserDailyHistory(Action<JsonOperation> success, Action<JsonOperation> failure, Action<JsonOperation> @finally) {
			// Only the device id is sent; CommonService calls this with no callbacks after login
			// or registration.
			return UpdateUserDailyHistory(Utility.DeviceId, success, failure, @finally);
		}


		public static JsonOperation UpdateUserDailyHistory(string deviceId, Action<JsonOperation> success, Action<JsonOperation> failure, Action<JsonOperation> @finally) {
			JsonOperation jo = JsonManager.Create(UrlUserDaily, success, failure, @finally
																						, Post.DeviceId	, deviceId
			);

			jo.Start();

			return jo;
		}

		#endregion

		/// <summary>
		/// Numbered from 0 in this order; StagePlayStatus reports Success or Failure on finish and
		/// Interruption when a play is cut short.
		/// </summary>
		public enum StageResultType {
			None,
			Success,
			Failure,
			Interruption,
		}
	}
}

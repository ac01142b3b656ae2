/// <summary>
/// Holds the analytics key strings as public static fields grouped into three nested classes: event
/// names, parameter names and message values. No field has an initializer or is const or readonly,
/// so each starts as null and can be reassigned by any code. Every reader sees that one shared
/// value. No methods are declared, so nothing here sends or validates anything; the classes only
/// give callers a common place to look up keys.
/// </summary>
public static class AnalyticsKeys
{
	/// <summary>
	/// Event names. Several features have a family of keys that share a stem and differ by suffix
	/// such as _SHOW, _DONE, _SKIP or _FAILED, for example OFFER_NOADS_SHOW, OFFER_NOADS_DONE and
	/// OFFER_NOADS_SKIP.
	/// </summary>
	public static class EventName
	{
		/// <summary>
		/// With no initializer this reads as null until assigned, so using it as a Dictionary key
		/// throws ArgumentNullException, and concatenating it yields only the other operand.
		/// </summary>
		public static string LEVEL_START;

		public static string LEVEL_END;

		public static string LEVEL_SKIP;

		public static string LEVEL_COMPLETED;

		public static string SESSION_END;

		public static string AD_REQUEST;

		public static string REWARDED_SHOW;

		public static string REWARDED_FAILED;

		public static string REWARDED_CLOSED;

		public static string INTERSTITIAL_FINISHED;

		public static string INTERSTITIAL_FAILED;

		public static string BANNER_SHOW;

		public static string BANNER_FAILED;

		public static string CHARACTER_BUY;

		public static string RATE_US;

		public static string GDPR_POPUP_SHOW;

		public static string GDPR_POPUP_ACCEPT;

		public static string GDPR_POPUP_OK;

		public static string SETTINGS_BUTTON;

		public static string SOUND_BUTTON;

		public static string GDPR_BUTTON;

		public static string BALL_BUY;

		public static string PURCHASE_NOADS;

		public static string PURCHASE_NOADS_FAILED;

		public static string CHALLENGE_LEVEL_START;

		public static string CHALLENGE_LEVEL_COMPLETED;

		public static string CHALLENGE_LEVEL_FAILED;

		public static string MAP_OPEN;

		public static string MAP_CLOSED;

		public static string OFFER_NOADS_SHOW;

		public static string OFFER_NOADS_DONE;

		public static string OFFER_NOADS_SKIP;

		public static string PURCHASE_OFFER_NOADS;

		public static string PURCHASE_OFFER_NOADS_FAILED;

		public static string LOCAL_PUSH_OPEN;

		public static string SERVER_PUSH_OPEN;

		public static string IS_PUSH_ACCEPT;

		public static string SEGMENTS;

		public static string PROMOTED_NOADS_SHOW;

		public static string PROMOTED_NOADS_DONE;

		public static string PROMOTED_NOADS_SKIP;

		public static string PROMOTED_NOADS_FAILED;

		public static string OPEN_WITH_PROMOTED;

		/// <summary>
		/// Named as a prefix rather than as a complete event name like its neighbours.
		/// </summary>
		public static string AD_PERFORMED_PREFIX;

		public static string MISSION_OPEN;

		public static string MISSION_CLOSED;

		public static string MISSION_CLAMED;

		public static string DAILY_GIFT_SHOW;

		public static string DAILY_GIFT_DONE;

		public static string BUTTON_SKIN_FOR_INSTAGRAM_SHOW;

		public static string BUTTON_SKIN_FOR_INSTAGRAM_TAP;
	}

	/// <summary>
	/// Parameter keys attached to events. Level and challenge data are kept apart in parallel names
	/// such as LAST_LEVEL_REVIVES_COUNT and LAST_CHALLENGE_REVIVES_COUNT, while
	/// SESSION_ATTEMPTS_COUNT and SESSION_REVIVES_COUNT hold per-session totals.
	/// </summary>
	public static class ParameterName
	{
		public static string STAGES_NUMBER;

		public static string STAGES_NAME;

		public static string SECS_IN_GAME;

		public static string LEVEL_NUMBER;

		public static string LAST_LEVEL_REVIVES_COUNT;

		public static string LAST_LEVEL_ATTEMPTS_COUNT;

		public static string LAST_CHALLENGE_REVIVES_COUNT;

		public static string LAST_CHALLENGE_ATTEMPTS_COUNT;

		public static string SESSION_ATTEMPTS_COUNT;

		public static string SESSION_REVIVES_COUNT;

		public static string PLACEMENT;

		public static string ERROR;

		public static string APP_VERSION;

		public static string DEVICE_MODEL;

		public static string DEVICE_OS;

		public static string DEVICE_IDFA;

		public static string COUNTRY;

		public static string OPEN_DAY;

		public static string OPEN_TIMESTAP;

		public static string EVENT_TIMESTAP;

		public static string CHARACTER;

		public static string BALL;

		public static string SESSION_ID;

		public static string COINS;

		public static string CHARACTER_NAME;

		public static string BALL_NAME;

		public static string CURRENCY_TYPE;

		public static string STAR;

		public static string BONUS_LEVEL_NUMBER;

		public static string LOCAL_PRICE;

		public static string CHALLENGE_LEVEL_NUMBER;

		public static string LEVELS_SCROLLED;

		public static string ACCEPTED;

		public static string SEGMENT_A;

		public static string SEGMENT_B;

		public static string AD_TYPE;

		public static string MISSION_NAME;

		public static string DAY_GIFT;

		public static string TRANSACTION_ID;
	}

	/// <summary>
	/// Values rather than keys: placement names, currency types, offer outcome names and the ad
	/// kinds BANNER, INTER and REWARDED. As plain mutable strings, nothing links a value here to
	/// the parameter key it is sent under.
	/// </summary>
	public static class Message
	{
		public static string VIBRO_BUTTON;

		public static string SHOP_OPEN;

		public static string SHOP_CLOSED;

		public static string SESSION_START;

		public static string PLACEMENT_SKIP;

		public static string PLACEMENT_REBORN;

		public static string PLACEMENT_CHALLENGE_REBORN;

		public static string PLACEMENT_GIFT;

		public static string PLACEMENT_KEY;

		public static string PLACEMENT_KEY_SECOND;

		public static string PLACEMENT_SHOP_ADS;

		public static string PLACEMENT_SHOP_COINS;

		public static string PLACEMENT_BONUS_MULTIPLIER;

		public static string PLACEMENT_CHALLENGE_MULTIPLIER;

		public static string INTERNET_ERROR;

		/// <summary>
		/// The five CURRENCY_TYPE_ entries form one set beside the single CURRENCY_TYPE key
		/// declared in ParameterName.
		/// </summary>
		public static string CURRENCY_TYPE_COINS;

		public static string CURRENCY_TYPE_GFT;

		public static string CURRENCY_TYPE_CHALLENGE;

		public static string CURRENCY_TYPE_KEY;

		public static string CURRENCY_TYPE_ADS;

		public static string PLACEMENT_SHOP_SCREEN;

		public static string PLACEMENT_GIFT_SCREEN;

		public static string PLACEMENT_CHEAST_SCREEN;

		public static string PLACEMENT_HUMAN_SCREEN;

		public static string PLACEMENT_END_SCREEN;

		public static string PLACEMENT_END_CHALLENGE_SCREEN;

		public static string OFFER_CHARACTER_FOR_COINS_SHOW;

		public static string OFFER_CHARACTER_FOR_COINS_DONE;

		public static string OFFER_CHARACTER_FOR_COINS_SKIP;

		public static string OFFER_BONUS_LEVEL_X5_SHOW;

		public static string OFFER_BONUS_LEVEL_X5_DONE;

		public static string OFFER_BONUS_LEVEL_X5_SKIP;

		public static string OFFER_GIFT_FOR_AD_SHOW;

		public static string OFFER_GIFT_FOR_AD_DONE;

		public static string OFFER_GIFT_FOR_AD_SKIP;

		public static string OFFER_EXTRA_3_KEYS_SHOW;

		public static string OFFER_EXTRA_3_KEYS_DONE;

		public static string OFFER_EXTRA_3_KEYS_SKIP;

		public static string OFFER_EXTRA_SECOND_3_KEYS_SHOW;

		public static string OFFER_EXTRA_SECOND_3_KEYS_DONE;

		public static string OFFER_EXTRA_SECOND_3_KEYS_SKIP;

		public static string OFFER_CHALLENGE_X3_SHOW;

		public static string OFFER_CHALLENGE_X3_DONE;

		public static string OFFER_CHALLENGE_X3_SKIP;

		/// <summary>
		/// Bonus level start and completion names are declared in this class, not in EventName
		/// where LEVEL_START and LEVEL_COMPLETED are.
		/// </summary>
		public static string BONUS_LEVEL_START;

		public static string BONUS_LEVEL_COMPLETED;

		public static string PLACEMENT_MENU_SCREEN;

		public static string BANNER;

		public static string INTER;

		public static string REWARDED;

		public static string PLACEMENT_POPUP_SCREEN;
	}
}

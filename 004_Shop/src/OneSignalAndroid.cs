/*
 * Implements OneSignalPlatform with members that do nothing. Void methods have empty bodies, so
 * calls to send tags, register for pushes, set an email or add triggers leave no state behind.
 * Value-returning methods return false or null whatever their arguments are. Callers need no setup
 * and can call members in any order, but must treat every returned object as possibly null.
 */
using System.Collections.Generic;
using UnityEngine;

public class OneSignalAndroid : OneSignalPlatform
{
	private static AndroidJavaObject mOneSignal;

	public void SetLogLevel(OneSignal.LOG_LEVEL logLevel, OneSignal.LOG_LEVEL visualLevel)
	{
	}

	public void SetLocationShared(bool shared)
	{
	}

	public void SendTag(string tagName, string tagValue)
	{
	}

	public void SendTags(IDictionary<string, string> tags)
	{
	}

	public void GetTags()
	{
	}

	public void DeleteTag(string key)
	{
	}

	public void DeleteTags(IList<string> keys)
	{
	}

	public void IdsAvailable()
	{
	}

	public void RegisterForPushNotifications()
	{
	}

	public void promptForPushNotificationsWithUserResponse()
	{
	}

	public void EnableVibrate(bool enable)
	{
	}

	public void EnableSound(bool enable)
	{
	}

	public void SetInFocusDisplaying(OneSignal.OSInFocusDisplayOption display)
	{
	}

	public void SetSubscription(bool enable)
	{
	}

	public void PostNotification(Dictionary<string, object> data)
	{
	}

	public void SyncHashedEmail(string email)
	{
	}

	public void PromptLocation()
	{
	}

	public void ClearOneSignalNotifications()
	{
	}

	public void addPermissionObserver()
	{
	}

	public void removePermissionObserver()
	{
	}

	public void addSubscriptionObserver()
	{
	}

	public void removeSubscriptionObserver()
	{
	}

	public void addEmailSubscriptionObserver()
	{
	}

	public void removeEmailSubscriptionObserver()
	{
	}

	public void UserDidProvideConsent(bool consent)
	{
	}

	/// <summary>
	/// Always returns false, even after UserDidProvideConsent(true), because that method stores
	/// nothing.
	/// </summary>
	public bool UserProvidedConsent()
	{
		return false;
	}

	public void SetRequiresUserPrivacyConsent(bool required)
	{
	}

	public void SetExternalUserId(string externalId)
	{
	}

	public void RemoveExternalUserId()
	{
	}

	/// <summary>
	/// Returns null, so any caller that reads its properties must check for null first.
	/// </summary>
	public OSPermissionSubscriptionState getPermissionSubscriptionState()
	{
		return null;
	}

	/// <summary>
	/// Ignores the JSON text and returns null for any input, including null or empty strings; the
	/// other parse methods behave the same way.
	/// </summary>
	public OSPermissionStateChanges parseOSPermissionStateChanges(string jsonStat)
	{
		return null;
	}

	public OSSubscriptionStateChanges parseOSSubscriptionStateChanges(string jsonStat)
	{
		return null;
	}

	public OSEmailSubscriptionStateChanges parseOSEmailSubscriptionStateChanges(string jsonState)
	{
		return null;
	}

	public OSPermissionState parseOSPermissionState(object stateDict)
	{
		return null;
	}

	public OSSubscriptionState parseOSSubscriptionState(object stateDict)
	{
		return null;
	}

	public OSEmailSubscriptionState parseOSEmailSubscriptionState(object stateDict)
	{
		return null;
	}

	public void SetEmail(string email, string emailAuthCode)
	{
	}

	public void SetEmail(string email)
	{
	}

	public void LogoutEmail()
	{
	}

	public void AddTrigger(string key, object value)
	{
	}

	public void AddTriggers(IDictionary<string, object> triggers)
	{
	}

	public void RemoveTriggerForKey(string key)
	{
	}

	public void RemoveTriggersForKeys(IList<string> keys)
	{
	}

	/// <summary>
	/// Returns null for every key, even one just passed to AddTrigger, because AddTrigger keeps
	/// nothing.
	/// </summary>
	public object GetTriggerValueForKey(string key)
	{
		return null;
	}

	public void PauseInAppMessages(bool pause)
	{
	}
}

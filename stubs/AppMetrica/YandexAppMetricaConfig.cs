// Stand-in for the AppMetrica (Yandex) SDK's activation settings, YandexAppMetricaConfig: plain data,
// since the SDK calls that use it are compiled out (ONLY_APPMETRA is not defined).
[System.Serializable]
public struct YandexAppMetricaConfig
{
    public string ApiKey;
    public string AppVersion;
    public bool? Logs;
    public bool? CrashReporting;
    public bool? LocationTracking;
    public int? SessionTimeout;
    public bool? StatisticsSending;
}

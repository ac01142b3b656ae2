// Stand-in for the AppMetrica (Yandex) SDK's activation settings, YandexAppMetricaConfig: the type
// only, since the SDK calls that use it are compiled out (ONLY_APPMETRA is not defined).
public struct YandexAppMetricaConfig
{
}

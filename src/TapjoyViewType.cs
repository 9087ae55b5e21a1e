/// <summary>
/// Kinds of Tapjoy view: offer wall, full-screen ad, daily reward ad and video ad, numbered from
/// zero.
/// </summary>
public enum TapjoyViewType
{
    OFFERWALL = 0,
    FULL_SCREEN_AD,
    DAILY_REWARD_AD,
    VIDEO_AD
}

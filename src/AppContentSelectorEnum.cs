/// <summary>
/// Content selector values 1, 2 and 4; no member has the default value zero.
/// </summary>
public enum AppContentSelectorEnum
{
    TELVELIX_HS3 = 1,
    TELVELIX_HS3_VALENTINE = 2,
    TELVELIX_HS3_UPDATE = 4,
}

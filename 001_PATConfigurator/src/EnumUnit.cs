/// <summary>
/// Units that BraroraUnit finds at the end of a value's text; each member is named by the unit's
/// text. BraroraUnit takes the first member whose name ends the text, so VA and var come before
/// V and A.
/// </summary>
public enum EnumUnit
{
    NaN,
    VA,
    var,
    V,
    A,
    Ω,
    W,
    Hz,
    s,
}

/// <summary>
/// SI prefixes, each named by its text and valued by its power of ten; NaN (no prefix) is 0.
/// </summary>
public enum EnumPrefix
{
    p = -12,
    n = -9,
    µ = -6,
    m = -3,
    NaN = 0,
    k = 3,
    M = 6,
    G = 9,
    T = 12,
}

/// <summary>
/// Twenty-six codes in alphabetical order; inserting one shifts every later code's numeric value.
/// </summary>
public enum EPetCode
{
    ba,
    be,
    bi,
    bl,
    bm,
    bs,
    bu,
    da,
    gl,
    la,
    li,
    ly,
    ma,
    me,
    nu,
    pe,
    pu,
    ro,
    se,
    sl,
    sn,
    su,
    sw,
    te,
    tr,
    wi
}

/// <summary>
/// Common string record; only its kinds are used.
/// </summary>
public struct TComStrData
{
    /// <summary>
    /// Ids of rows in the CommonStr table (GData.mCommonStrDataDic), read through
    /// GFunction.GetCommStr.
    /// </summary>
    public enum TStrKind : ushort
    {
        Str_MailBox_Notice = 30560,
        Str_MailBox_Mail = 30561,
        Str_MailBox_Friend = 30562,
        Str_MailBox_Member = 30563,
        Str_MailBox_SocietyContribution = 30564,
        Str_MailBox_NoFriends = 30565,
        Str_MailBox_LackAllInformation = 30566,
        Str_MailBox_OutEdit = 30567,
        Str_MailBox_BackUpPackge_Check = 30568,
        Str_CashShop_ConvertCash_OOSpace = 30569,
        Str_CashShop_SpellCash = 30570,
    }
}

/// <summary>
/// Card kinds (TCardData.cardKind) as shop categories: GCardSys.ChkCardCate accepts 1 to
/// GConst.MAX_CARD_CATE_NUM. None is a kind it refuses; Equip is kind 2, the equipment cards
/// (GConst.CARD_EQPROPERTY_PIC_AY), where UI008_Shop's listing starts.
/// </summary>
public enum ECardCate
{
    None = 0,
    Equip = 2,
    Max = GConst.MAX_CARD_CATE_NUM,
}

/// <summary>
/// Mark2 effect ids (TCardMark2Data.effId1) of the accessory effects GFunction looks for. Values
/// not fixed by the code; chosen in the 2xx range of the other equipment effects (210, 225),
/// stats in EStPowerType order from 201 and relations in character order from 211.
/// </summary>
public enum GMark2IdNum
{
    RaiseLiterAdd = 201,
    RaiseTechAdd = 202,
    RaiseArtAdd = 203,
    RaisePhysicAdd = 204,
    RaiseOtherAdd = 205,
    RaiseLooksAdd = 206,
    RaiseBearcatLovePoint = 211,
    RaiseBrownbearLovePoint = 212,
    RaiseLopezLovePoint = 213,
    RaiseElinaLovePoint = 214,
    RaiseLilyLovePoint = 215,
}

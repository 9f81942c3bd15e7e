using Peldaria;

/// <summary>
/// パートナーマスターデータのコネクション
/// </summary>
public class DummyPartnerMasterConnection:MasterConnection<DummyPartnerMaster>
{
    
}

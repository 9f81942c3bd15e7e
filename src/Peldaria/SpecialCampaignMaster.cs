/*
 * Holds the reward multiplier for a special quest campaign as nullable coin and experience
 * percentages. CampaignType picks the kind of bonus from which field is set, and Rate turns that
 * field's percentage into a multiplier. Both fields round-trip through the dictionary form and the
 * stream form.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Jalvezo.Common;


namespace Peldaria
{
    /*!
     * @brief 特別クエスト開催時のみ設定するキャンペーンマスターデータ
     */
    [Serializable]
    public class SpecialCampaignMaster : IDLiteBase, IPhotonSerializable
    {
        /// <summary>
        /// Names which of the two percentage fields Rate reads.
        /// </summary>
        public enum RateType
        {
            Coin = 0,  //!< コインのボーナス率
            Exp = 1,   //!< 経験値のボーナス率
        }

        public int? coin_bonus;  //!< コインの報酬倍率。パーセント表示なので100が通常等倍
        public int? exp_bonus;  //!< 経験値の報酬倍率。パーセント表示なので100が通常等倍
        
        public SpecialCampaignMaster()
        {
        }
        
        public SpecialCampaignMaster(int? coin_bonus,
                                     int? exp_bonus)
        {
            this.coin_bonus = coin_bonus;
            this.exp_bonus = exp_bonus;
        }
        
        public SpecialCampaignMaster(IDictionary dict)
        {
            coin_bonus = ParseNullableInt(GetItem(dict, "coin_bonus"));
            exp_bonus = ParseNullableInt(GetItem(dict, "exp_bonus"));
        }

        public RateType CampaignType
        {
            get
            {
                // Coin wins whenever coin_bonus is set, even if exp_bonus is set too. When
                // coin_bonus is null the type is Exp, whatever exp_bonus holds.
                return this.coin_bonus != null ? RateType.Coin : RateType.Exp;
            }
        }

        public float Rate
        {
            get
            {
                // Divides the percentage by 100; for example, coin_bonus 150 gives 1.5 and
                // exp_bonus 100 gives 1.0. The field chosen by CampaignType must hold a value,
                // because casting a null int? to float throws.
                switch (CampaignType)
                {
                    case RateType.Coin:
                        return (float) this.coin_bonus / 100f;
                    case RateType.Exp:
                        return (float) this.exp_bonus / 100f;
                    default:
                        // Reached only by a RateType value that matches neither named member.
                        return 0f;
                }
            }
        }
        
        public override string ToString()
        {
            return "SpecialCampaignMaster(coin_bonus=" + coin_bonus + ", exp_bonus=" + exp_bonus + ")";
        }
        
        public override Dictionary<string, object> Serialize()
        {
            return new Dictionary<string, object>
            {
                {"coin_bonus", coin_bonus},
                {"exp_bonus", exp_bonus},
            };
        }
        
        //--------------------------------------------------------------------------------
        // 【codegen】
        public void Serialize(MemoryStream ms)
        {
            // Both values are written as nullables and read back in the same order.
            PhotonSerializeUtil.Write(ms, coin_bonus);
            PhotonSerializeUtil.Write(ms, exp_bonus);
        }
        public void Deserialize(MemoryStream ms)
        {
            coin_bonus = PhotonSerializeUtil.ReadNullable<int>(ms);
            exp_bonus = PhotonSerializeUtil.ReadNullable<int>(ms);
        }
    }
}

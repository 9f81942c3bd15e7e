/*
 * Represents a stack of one kind of item the player owns, holding its master id, amount and
 * last-added timestamp, and converts to and from dictionaries and Photon streams. The ItemMaster
 * row is loaded lazily and then kept. TypeIsAnyOf and CanConsumeTo both decide from that master's
 * effect type, job kind, rarity and target job.
 */
namespace Peldaria
{
    using System;
    using System.IO;
    using System.Collections;
    using System.Collections.Generic;
    using Jalvezo.Common;

    [Serializable]
    public class PersonItem : IDLiteBase, IPhotonSerializable
    {
        private ItemMaster masterData;
        public int item_m_id;
        public int amount;
        public long last_added_at;

        public PersonItem() {}

        public PersonItem(int item_m_id, int amount, long last_added_at)
        {
            this.item_m_id = item_m_id;
            this.amount = amount;
            this.last_added_at = last_added_at;
        }

        public PersonItem(IDictionary dict)
        {
            this.item_m_id = ParseInt(GetItem(dict, "item_m_id"));
            this.amount = ParseInt(GetItem(dict, "amount"));
            this.last_added_at = ParseLong(GetItem(dict, "last_added_at"));
        }

        /// <summary>
        /// マスターデータ
        /// </summary>
        public ItemMaster MasterData
        {
            get 
            {
                // Only a null cache triggers a lookup, so a row that is not found is queried again
                // on every access.
                if (this.masterData == null) 
                {
                    using (var itemConn = new ItemMasterConnection())
                    {
                        this.masterData = itemConn.GetById(this.item_m_id);
                    }
                }

                return this.masterData;
            }
        }

        /// <summary>
        /// 特典アイテム効果判定
        /// </summary>
        /// <returns><c>true</c>, if the item's effect type is any of the given types, <c>false</c> otherwise.</returns>
        /// <param name="effectType">Effect types.</param>
        public bool TypeIsAnyOf(params ItemEffectType[] effectType) 
        {
            // A null array gives false, and an empty array also gives false because the loop never
            // runs.
            if (effectType == null) 
            {
                return false;
            }

            for (int i = 0; i < effectType.Length; i++) 
            {
                if (this.MasterData.effect_type == effectType[i]) 
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// ジョブチェンクの消費アイテム
        /// </summary>
        /// <param name="job"></param>
        /// <returns></returns>
        public bool CanConsumeTo(Job job)
        {
            // 職業強化エリクサー
            if (this.MasterData.effect_type == ItemEffectType.powerup)
            {
                // A job-boost item fits a job of the same kind, or any job when the item's kind is
                // full.
                if (this.MasterData.job_kind == job.master.kind || this.MasterData.job_kind == JobKind.full)
                {
                    return true;
                }
            }

            // 職業ラックアップ
            if (this.MasterData.effect_type == ItemEffectType.job_luck_up)
            {
                // MasterData has already been read above, so masterData is loaded by this point. A
                // unique luck item targets one job by id; for example, TargetJobMasterId 40
                // matches only the job whose master.id is 40.
                if (masterData.IsUniqueLuckItem && job.master.id == this.MasterData.TargetJobMasterId) 
                {
                    return true;
                } 
                else if (!masterData.IsUniqueLuckItem && job.master.rarity == this.MasterData.rarity) 
                {
                    // Any other luck item needs the same rarity as the job, and then either the
                    // same kind or the full kind.
                    if (this.MasterData.job_kind == job.master.kind || this.MasterData.job_kind == JobKind.full) 
                    {
                        return true;
                    } 

                    return false;
                } 

                return false;
            }

            // Items with any other effect type cannot be used on a job.
            return false;
        }
        public override string ToString()
        {
        	return string.Format("PersonItem(item_m_id={0}, amount={1}, last_added_at={2})",
        		this.item_m_id,
        		this.amount,
        		this.last_added_at);
        }
        public override Dictionary<string, object> Serialize()
        {
        	return new Dictionary<string, object>{{"item_m_id", this.item_m_id},{"amount", this.amount},{"last_added_at", this.last_added_at}};
        }

        public void Serialize(System.IO.MemoryStream ms)
        {
      // The order of these writes must match the reads in Deserialize.
      PhotonSerializeUtil.Write(ms, this.item_m_id);
      PhotonSerializeUtil.Write(ms, this.amount);
      PhotonSerializeUtil.Write(ms, this.last_added_at);
        }

        public void Deserialize(System.IO.MemoryStream ms)
        {
      this.item_m_id = PhotonSerializeUtil.ReadInt(ms);
      this.amount = PhotonSerializeUtil.ReadInt(ms);
      this.last_added_at = PhotonSerializeUtil.ReadLong(ms);
        }
    }
}

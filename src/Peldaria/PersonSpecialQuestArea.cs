/*
 * Holds the player's state for one limited special quest area: its master definition, play count,
 * period end, stages, playability and any running campaign. Properties work out the area's overall
 * challenge state from its stages and its play-count limits from master.play_limit.
 * CanStartSoloOrHost and CanStartGuest combine those checks with the area cap, and solo or host
 * starts also check for a ticket.
 */
namespace Peldaria
{
    using System;
    using System.IO;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using Jalvezo.Common;

    [Serializable]
    public class PersonSpecialQuestArea : IDLiteBase, IPhotonSerializable
    {
        public SpecialAreaMaster master;

        /// <summary>
        /// 限定エリアプレイ回数
        /// </summary>
        public int play_count;

        /// <summary>
        /// 期間終了日時
        /// </summary>
        public int span_end_at;
        public List<SpecialQuestStage> stages;
        public bool playable;
        public SpecialCampaignMaster active_campaign;

        public PersonSpecialQuestArea() { }

        public PersonSpecialQuestArea(SpecialAreaMaster master, int play_count, int span_end_at, List<SpecialQuestStage> stages, bool playable, SpecialCampaignMaster active_campaign)
        {
            this.master = master;
            this.play_count = play_count;
            this.span_end_at = span_end_at;
            this.stages = stages;
            this.playable = playable;
            this.active_campaign = active_campaign;
        }

        public PersonSpecialQuestArea(IDictionary dict)
        {
            this.master = new SpecialAreaMaster((IDictionary)GetItem(dict, "master"));
            this.play_count = ParseInt(GetItem(dict, "play_count"));
            this.span_end_at = ParseInt(GetItem(dict, "span_end_at"));
            this.stages = GetList<SpecialQuestStage>(dict, "stages", (o) =>
            {
                return new SpecialQuestStage((IDictionary)o);
            });
            this.playable = ParseBool(GetItem(dict, "playable"));
            // master is always built from the dictionary, while active_campaign stays null when
            // its entry is missing.
            this.active_campaign = GetItem(dict, "active_campaign") == null ? null : new SpecialCampaignMaster((IDictionary)GetItem(dict, "active_campaign"));
        }

        /// <summary>
        /// 全ステージ未チャレンジなら未チャレンジ、全ステージクリア済みならクリア、それ以外はチャレンジ中と判定する
        /// </summary>
        public ChallengeState ChallengeState
        {
            get
            {
                // All returns true for an empty stages list, so an area with no stages reports
                // not_challenged.
                bool isNotChallengeAll = this.stages.All(stage => stage.challenge_state == ChallengeState.not_challenged);
                if (isNotChallengeAll)
                {
                    return ChallengeState.not_challenged;
                }

                // For example, [cleared, cleared] gives cleared, while [cleared, not_challenged]
                // falls through to challenged.
                bool isClearAreaChallenge = this.stages.All(stage => stage.challenge_state == ChallengeState.cleared);
                if (isClearAreaChallenge)
                {
                    return ChallengeState.cleared;
                }

                return ChallengeState.challenged;
            }
        }
        /// <summary>
        /// 回数無制限判定
        /// </summary>
        /// <value><c>true</c> if is play count unlimited; otherwise, <c>false</c>.</value>
        public bool IsPlayCountUnlimited
        {
            get
            {
                // A play_limit of 0 means there is no limit.
                return this.master.play_limit == 0;
            }
        }

        /// <summary>
        /// 回数制限判定
        /// </summary>
        /// <value><c>true</c> if is limit play count; otherwise, <c>false</c>.</value>
        public bool IsLimitPlayCount
        {
            get
            {
                if (this.IsPlayCountUnlimited)
                {
                    return false;
                }

                // For example, play_limit 3 with play_count 3 gives true, so the limit has been
                // reached.
                return this.play_count >= this.master.play_limit;
            }
        }

        public bool IsUnlimitedSpan
        {
            get
            {
                // Compares against the sentinel DateUtil.UnlimitedUnixTime instead of a real end
                // time.
                return this.span_end_at == DateUtil.UnlimitedUnixTime;
            }
        }

        public bool CanStartSoloOrHost(int maxClearedAreaId, IEnumerable<PersonItem> tickets = null)
        {
            var canStart = true;

            // Each check below can only turn canStart to false, so every condition that applies
            // must hold.
            if (!this.IsPlayCountUnlimited)
            {
                canStart = canStart && !this.IsLimitPlayCount;
            }

            // An area_id_cap of 0 turns this check off. For example, cap 5 with maxClearedAreaId 4
            // blocks the start.
            if (this.master.area_id_cap != 0)
            {
                canStart = canStart && maxClearedAreaId >= this.master.area_id_cap;
            }

            if (this.master.IsNecessaryTicket)
            {
                // Only checks that some ticket with the right item id is present; its amount is
                // not checked, and a null tickets argument fails the check.
                canStart = canStart &&
                    tickets != null &&
                    tickets.Any(
                        t => t.item_m_id == this.master.ticket_item_m_id);
            }

            return canStart;
        }

        public bool CanStartGuest(int maxClearedAreaId)
        {
            var canStart = true;

            if (this.master.area_id_cap != 0)
            {
                canStart = canStart && maxClearedAreaId >= this.master.area_id_cap;
            }

            // Guests are refused when every stage is single_only, and an empty stages list also
            // counts as all single_only. Play count and tickets are not checked for guests.
            canStart = canStart &&
                 !this.stages.All(
                     st => st.ConstMaster.single_only);

            return canStart;
        }
        public override string ToString()
        {
        	return string.Format("PersonSpecialQuestArea(master={0}, play_count={1}, span_end_at={2}, stages={3}, playable={4}, active_campaign={5})",
        		this.master,
        		this.play_count,
        		this.span_end_at,
        		this.stages,
        		this.playable,
        		this.active_campaign);
        }
        public override Dictionary<string, object> Serialize()
        {
        	// master is serialized without a null check, while active_campaign is written as null
        	// when there is none.
        	return new Dictionary<string, object>{{"master", this.master.Serialize()},{"play_count", this.play_count},{"span_end_at", this.span_end_at},{"stages", SerializeList<SpecialQuestStage>(this.stages)},{"playable", this.playable},{"active_campaign", this.active_campaign == null ? null : this.active_campaign.Serialize()}};
        }

        public void Serialize(System.IO.MemoryStream ms)
        {
      // The order of these writes is the stream layout that Deserialize reads back.
      PhotonSerializeUtil.Write(ms, this.master);
      PhotonSerializeUtil.Write(ms, this.play_count);
      PhotonSerializeUtil.Write(ms, this.span_end_at);
      PhotonSerializeUtil.WriteClassList<SpecialQuestStage>(ms, this.stages);
      PhotonSerializeUtil.Write(ms, this.playable);
      PhotonSerializeUtil.Write(ms, this.active_campaign);
        }

        public void Deserialize(System.IO.MemoryStream ms)
        {
      this.master = PhotonSerializeUtil.ReadClass<SpecialAreaMaster>(ms);
      this.play_count = PhotonSerializeUtil.ReadInt(ms);
      this.span_end_at = PhotonSerializeUtil.ReadInt(ms);
      this.stages = PhotonSerializeUtil.ReadClassList<SpecialQuestStage>(ms);
      this.playable = PhotonSerializeUtil.ReadBool(ms);
      this.active_campaign = PhotonSerializeUtil.ReadClass<SpecialCampaignMaster>(ms);
        }
    }
}

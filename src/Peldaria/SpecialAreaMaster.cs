/*
 * Describes a special stage's schedule and entry rules: which weekdays it opens on, how long it is
 * open, the play limit and an optional ticket item. Its display name and kind come from the quest
 * area master, found by using this record's id as the area id. That lookup runs on first use and
 * is cached. The ticket's item master is loaded by Initialize, which runs after each data
 * constructor and after Deserialize. Description and Message pass the stored strings through
 * Localizer, while both serialized forms keep the raw strings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Jalvezo.Common;


namespace Peldaria
{
    /*!
     * @brief 特別ステージ詳細設定テーブル
     */
    [Serializable]
    public class SpecialAreaMaster : IDLiteBase, IPhotonSerializable
    {
        /// <summary>
        /// A public constant; nothing in this class compares play_limit against it.
        /// </summary>
        public const int PlayCountUnlimited = 0;

        public int id;  //!< id
        public string image;  //!< 画像
        public string description;  //!< 説明
        public string message;  //!< メッセージ
        /// <summary>
        /// Selects the rule HasOpen applies: every day, weekends only, weekdays only, or one
        /// matching weekday.
        /// </summary>
        public Weekday weekday;  //!< 公開曜日
        public int open_span_minute;  //!< 開催時間
        public int play_limit;  //!< 挑戦可能回数
        public int area_id_cap;  //!< 同時開催制限area_id
        public string webview_id;  //!< ミッション画面に表示するマニュアルページ
        public int display_order;  //!< 表示順
        /// <summary>
        /// A null value means no ticket is required; IsNecessaryTicket, TicketMasterId and
        /// Initialize all depend on it.
        /// </summary>
        public int? ticket_item_m_id;  //!< 開催時に必要なチケットのアイテムID
        
        /// <summary>
        /// Filled by the first read of AreaMaster and never cleared afterwards.
        /// </summary>
        private QuestAreaMaster areaMaster;
        
        public SpecialAreaMaster()
        {
        }
        
        public SpecialAreaMaster(int id,
                                 string image,
                                 string description,
                                 string message,
                                 Weekday weekday,
                                 int open_span_minute,
                                 int play_limit,
                                 int area_id_cap,
                                 string webview_id,
                                 int display_order,
                                 int? ticket_item_m_id)
        {
            this.id = id;
            this.image = image;
            this.description = description;
            this.message = message;
            this.weekday = weekday;
            this.open_span_minute = open_span_minute;
            this.play_limit = play_limit;
            this.area_id_cap = area_id_cap;
            this.webview_id = webview_id;
            this.display_order = display_order;
            this.ticket_item_m_id = ticket_item_m_id;

            Initialize();
        }
        
        public SpecialAreaMaster(IDictionary dict)
        {
            id = ParseInt(GetItem(dict, "id"));
            image = ParseString(GetItem(dict, "image"));
            description = ParseString(GetItem(dict, "description"));
            message = ParseString(GetItem(dict, "message"));
            weekday = (Weekday) ParseInt(GetItem(dict, "weekday"));
            open_span_minute = ParseInt(GetItem(dict, "open_span_minute"));
            play_limit = ParseInt(GetItem(dict, "play_limit"));
            area_id_cap = ParseInt(GetItem(dict, "area_id_cap"));
            webview_id = ParseString(GetItem(dict, "webview_id"));
            display_order = ParseInt(GetItem(dict, "display_order"));
            ticket_item_m_id = ParseNullableInt(GetItem(dict, "ticket_item_m_id"));

            Initialize();
        }

        /// <summary>
        /// Name and Kind both read through this property, so either one can trigger the area master
        /// lookup.
        /// </summary>
        private QuestAreaMaster AreaMaster
        {
            get
            {
                if (areaMaster == null)
                {
                    using (var connection = new QuestAreaMasterConnection())
                    {
                        // 特別クエストのエリアID==特別クエストID
                        areaMaster = connection.GetByAreaId(id);
                    }
                }

                return areaMaster;
            }
        }

        public string Name
        {
            get
            {
                return AreaMaster.Name;
            }
        }
        
        public SpecialAreaKind Kind
        {
            get
            {
                return AreaMaster.kind;
            }
        }
        
        public bool IsNecessaryTicket
        {
            get
            {
                // True exactly when ticket_item_m_id holds a value.
                return ticket_item_m_id != null;
            }
        }
        
        public int TicketMasterId
        {
            get
            {
                // Falls back to 0 when no ticket is set; check IsNecessaryTicket before treating
                // the result as an item id.
                return ticket_item_m_id ?? 0;
            }
        }
        
        /// <summary>
        /// Set only by Initialize, and only when a ticket is required; otherwise it stays null.
        /// </summary>
        public ItemMaster TicketItemMaster { get; private set; }
        
        public bool HasOpen(DayOfWeek today)
        {
            // full, weekend and ordinary are group values. Any other value is treated as a single
            // day and compared with the converted weekday of today.
            switch (weekday)
            {
                case Weekday.full:
                    return true;
                case Weekday.weekend:
                    return DateUtil.IsWeekend(today);
                case Weekday.ordinary:
                    // This is the exact complement of the weekend case, so each day is covered by
                    // exactly one of the two.
                    return !DateUtil.IsWeekend(today);
                default:
                    return weekday == DateUtil.ToWeekday(today);
            }
        }
        
        private void Initialize()
        {
            // With no ticket there is nothing to load and TicketItemMaster keeps its previous
            // value.
            if (IsNecessaryTicket)
            {
                using (var connection = new ItemMasterConnection())
                {
                    TicketItemMaster = connection.GetById(TicketMasterId);
                }
            }
        }
        
        public override string ToString()
        {
            return "SpecialAreaMaster(id=" + id + ", image=" + image + ", description=" + description + ", message=" + message + ", weekday=" + weekday + ", open_span_minute=" + open_span_minute + ", play_limit=" + play_limit + ", area_id_cap=" + area_id_cap + ", webview_id=" + webview_id + ", display_order=" + display_order + ", ticket_item_m_id=" + ticket_item_m_id + ")";
        }

        // 説明
        public string Description
        {
            // Translates the stored text on every read; the raw text is what Serialize writes.
            get
            {
                return Localizer.Translate(description);
            }
        }

        // メッセージ
        public string Message
        {
            // Like Description, this translates on every read and is not cached.
            get
            {
                return Localizer.Translate(message);
            }
        }
        
        /// <summary>
        /// weekday is written as an int so that the dictionary constructor can cast it back.
        /// ticket_item_m_id may be written as null.
        /// </summary>
        public override Dictionary<string, object> Serialize()
        {
            return new Dictionary<string, object>
            {
                {"id", id},
                {"image", image},
                {"description", description},
                {"message", message},
                {"weekday", (int) weekday},
                {"open_span_minute", open_span_minute},
                {"play_limit", play_limit},
                {"area_id_cap", area_id_cap},
                {"webview_id", webview_id},
                {"display_order", display_order},
                {"ticket_item_m_id", ticket_item_m_id},
            };
        }
        
        //--------------------------------------------------------------------------------
        // 【codegen】
        public void Serialize(MemoryStream ms)
        {
            // The write order must match Deserialize. ticket_item_m_id is written as a nullable
            // value.
            PhotonSerializeUtil.Write(ms, id);
            PhotonSerializeUtil.Write(ms, image);
            PhotonSerializeUtil.Write(ms, description);
            PhotonSerializeUtil.Write(ms, message);
            PhotonSerializeUtil.Write(ms, weekday);
            PhotonSerializeUtil.Write(ms, open_span_minute);
            PhotonSerializeUtil.Write(ms, play_limit);
            PhotonSerializeUtil.Write(ms, area_id_cap);
            PhotonSerializeUtil.Write(ms, webview_id);
            PhotonSerializeUtil.Write(ms, display_order);
            PhotonSerializeUtil.Write(ms, ticket_item_m_id);
        }
        public void Deserialize(MemoryStream ms)
        {
            id = PhotonSerializeUtil.ReadInt(ms);
            image = PhotonSerializeUtil.ReadString(ms);
            description = PhotonSerializeUtil.ReadString(ms);
            message = PhotonSerializeUtil.ReadString(ms);
            weekday = PhotonSerializeUtil.ReadEnum<Weekday>(ms);
            open_span_minute = PhotonSerializeUtil.ReadInt(ms);
            play_limit = PhotonSerializeUtil.ReadInt(ms);
            area_id_cap = PhotonSerializeUtil.ReadInt(ms);
            webview_id = PhotonSerializeUtil.ReadString(ms);
            display_order = PhotonSerializeUtil.ReadInt(ms);
            ticket_item_m_id = PhotonSerializeUtil.ReadNullable<int>(ms);

            // Runs after every field is read, so TicketItemMaster reflects the ticket id from the
            // stream.
            Initialize();
        }
    }
}

/*
 * Defines data records that each hold one set of fields in three forms: plain fields set through a
 * positional constructor, a keyed dictionary read by one constructor and produced by Serialize(),
 * and a binary form written to and read from a MemoryStream through PhotonSerializeUtil. Several
 * records nest others. MissionBingoCard holds a MissionBingoCardMaster, which holds
 * MissionBingoLineMaster items, plus lists of MissionBingoLine and MissionBingoPanel, and
 * IncentiveMaster values appear inside most records. In the dictionary form each field is found by
 * its key, so order does not matter there. The binary form has no keys, so each Deserialize must
 * read exactly the fields its Serialize writes, in the same order and with the matching read
 * method.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Peldaria;
using Jalvezo;
using Jalvezo.Common;
namespace Peldaria {
    /// <summary>
    /// Holds a list of Option items and one integer. The dictionary keys are "options" and
    /// "purchased_stone", and the binary form writes the list first, then the integer.
    /// </summary>
    [System.Serializable]
    public class LinkGooglePlayResponse : IDLiteBase, IPhotonSerializable {
        public List<Option> options;
        public int purchased_stone;
        
        /// <summary>
        /// Leaves options null and purchased_stone 0 until the other constructors or Deserialize
        /// assign them.
        /// </summary>
        public LinkGooglePlayResponse() {}
        
        /// <summary>
        /// Stores the caller's list reference itself, so later changes to that list show up in this
        /// object.
        /// </summary>
        public LinkGooglePlayResponse(List<Option> options,int purchased_stone)
        {
            this.options = options;
            this.purchased_stone = purchased_stone;
        }
        #pragma warning disable 618
        /// <summary>
        /// The lambda given to GetList casts each element it receives to IDictionary before calling
        /// the Option dictionary constructor, so an element that is not a dictionary throws
        /// InvalidCastException. The whole dict is also passed to the base constructor. Warning 618
        /// reports use of members marked obsolete and is silenced only around this constructor.
        /// </summary>
        public LinkGooglePlayResponse(System.Collections.IDictionary dict) : base(dict)
        {
            options = GetList<Option>(dict,"options", o => new Option((System.Collections.IDictionary)o)
            );
            purchased_stone = ParseInt(GetItem(dict,"purchased_stone"));
        }
        #pragma warning restore 618
        
        /// <summary>
        /// Interpolating options prints the list's type name rather than its elements, because
        /// List&lt;T&gt; keeps object's ToString. Only purchased_stone shows a real value, for
        /// example purchased_stone=300.
        /// </summary>
        public override string ToString()
        {
            return $"LinkGooglePlayResponse(options={options}, purchased_stone={purchased_stone})";
        }
        
        /// <summary>
        /// Builds the keyed form that the dictionary constructor reads back. The key strings here
        /// must match the ones used there, or the renamed field is not found on the way back in.
        /// </summary>
        public override Dictionary<string, object> Serialize()
        {
            return new Dictionary<string, object>
            {
                {"options",SerializeList(options)},
                {"purchased_stone",purchased_stone}
            };
        }
        
        /// <summary>
        /// Writes the list before the integer, and Deserialize relies on exactly this order.
        /// </summary>
        public void Serialize(MemoryStream ms)
        {
            PhotonSerializeUtil.WriteClassList(ms,options);
            PhotonSerializeUtil.Write(ms,purchased_stone);
            
        }
        
        /// <summary>
        /// Reads back in the order Serialize wrote: list, then int. A new field needs a write and a
        /// read at the same position in both methods, or every later value is read by the wrong
        /// reader.
        /// </summary>
        public void Deserialize(MemoryStream ms)
        {
            options = PhotonSerializeUtil.ReadClassList<Option>(ms);
            purchased_stone = PhotonSerializeUtil.ReadInt(ms);
            
        }
    }
    /// <summary>
    /// Same shape as LinkGooglePlayResponse, with an IncentiveMaster placed between the list and
    /// the integer in the binary order and in the constructor parameters.
    /// </summary>
    [System.Serializable]
    public class LinkRennoToIDResponse : IDLiteBase, IPhotonSerializable {
        public List<Option> options;
        public IncentiveMaster incentive;
        public int purchased_stone;
        
        public LinkRennoToIDResponse() {}
        
        public LinkRennoToIDResponse(List<Option> options,IncentiveMaster incentive,int purchased_stone)
        {
            this.options = options;
            this.incentive = incentive;
            this.purchased_stone = purchased_stone;
        }
        #pragma warning disable 618
        public LinkRennoToIDResponse(System.Collections.IDictionary dict) : base(dict)
        {
            options = GetList<Option>(dict,"options", o => new Option((System.Collections.IDictionary)o)
            );
            // GetItem is called twice, once to test for null and once to build the value. A null
            // entry leaves incentive null instead of handing null to the IncentiveMaster
            // constructor.
            incentive = (GetItem(dict,"incentive") == null) ? null : new IncentiveMaster((System.Collections.IDictionary)GetItem(dict,"incentive"));
            purchased_stone = ParseInt(GetItem(dict,"purchased_stone"));
        }
        #pragma warning restore 618
        
        public override string ToString()
        {
            return $"LinkRennoToIDResponse(options={options}, incentive={incentive}, purchased_stone={purchased_stone})";
        }
        
        /// <summary>
        /// incentive may be null, as the dictionary constructor allows. It is serialized only when
        /// present and stored as a null value otherwise, and the "incentive" key is always written.
        /// </summary>
        public override Dictionary<string, object> Serialize()
        {
            return new Dictionary<string, object>
            {
                {"options",SerializeList(options)},
                {"incentive",incentive == null ? null : incentive.Serialize()},
                {"purchased_stone",purchased_stone}
            };
        }
        
        public void Serialize(MemoryStream ms)
        {
            PhotonSerializeUtil.WriteClassList(ms,options);
            // The IncentiveMaster goes into the middle slot, and Deserialize reads it with
            // ReadClass<IncentiveMaster> in the same slot.
            PhotonSerializeUtil.Write(ms,incentive);
            PhotonSerializeUtil.Write(ms,purchased_stone);
            
        }
        
        public void Deserialize(MemoryStream ms)
        {
            options = PhotonSerializeUtil.ReadClassList<Option>(ms);
            incentive = PhotonSerializeUtil.ReadClass<IncentiveMaster>(ms);
            purchased_stone = PhotonSerializeUtil.ReadInt(ms);
            
        }
    }
    /// <summary>
    /// Holds two IncentiveMaster values that may be null, a PersonLoginBonus, a list of
    /// ExternalLoginBonusCurrent and two integers.
    /// </summary>
    [System.Serializable]
    public class LoginBonusGetResponse : IDLiteBase, IPhotonSerializable {
        public IncentiveMaster normal_bonus;
        public IncentiveMaster total_bonus;
        public PersonLoginBonus login_status;
        public List<ExternalLoginBonusCurrent> external_bonus;
        /// <summary>
        /// cp_receive_count and cp_receive_amount are separate plain ints, each with its own key
        /// and binary slot.
        /// </summary>
        public int cp_receive_count;
        public int cp_receive_amount;
        
        public LoginBonusGetResponse() {}
        
        public LoginBonusGetResponse(IncentiveMaster normal_bonus,IncentiveMaster total_bonus,PersonLoginBonus login_status,List<ExternalLoginBonusCurrent> external_bonus,int cp_receive_count,int cp_receive_amount)
        {
            this.normal_bonus = normal_bonus;
            this.total_bonus = total_bonus;
            this.login_status = login_status;
            this.external_bonus = external_bonus;
            this.cp_receive_count = cp_receive_count;
            this.cp_receive_amount = cp_receive_amount;
        }
        #pragma warning disable 618
        public LoginBonusGetResponse(System.Collections.IDictionary dict) : base(dict)
        {
            // normal_bonus and total_bonus accept a null entry and stay null. login_status on the
            // line below has no such check, so its entry is always passed to the PersonLoginBonus
            // constructor.
            normal_bonus = (GetItem(dict,"normal_bonus") == null) ? null : new IncentiveMaster((System.Collections.IDictionary)GetItem(dict,"normal_bonus"));
            total_bonus = (GetItem(dict,"total_bonus") == null) ? null : new IncentiveMaster((System.Collections.IDictionary)GetItem(dict,"total_bonus"));
            login_status = new PersonLoginBonus((System.Collections.IDictionary)GetItem(dict,"login_status"));
            // Each element is cast to IDictionary and built with the ExternalLoginBonusCurrent
            // dictionary constructor.
            external_bonus = GetList<ExternalLoginBonusCurrent>(dict,"external_bonus", o => new ExternalLoginBonusCurrent((System.Collections.IDictionary)o)
            );
            cp_receive_count = ParseInt(GetItem(dict,"cp_receive_count"));
            cp_receive_amount = ParseInt(GetItem(dict,"cp_receive_amount"));
        }
        #pragma warning restore 618
        
        public override string ToString()
        {
            return $"LoginBonusGetResponse(normal_bonus={normal_bonus}, total_bonus={total_bonus}, login_status={login_status}, external_bonus={external_bonus}, cp_receive_count={cp_receive_count}, cp_receive_amount={cp_receive_amount})";
        }
        
        /// <summary>
        /// The null checks mirror the dictionary constructor: the two bonuses become null values
        /// when absent. login_status.Serialize() is called directly, so a null login_status throws
        /// NullReferenceException here.
        /// </summary>
        public override Dictionary<string, object> Serialize()
        {
            return new Dictionary<string, object>
            {
                {"normal_bonus",normal_bonus == null ? null : normal_bonus.Serialize()},
                {"total_bonus",total_bonus == null ? null : total_bonus.Serialize()},
                {"login_status",login_status.Serialize()},
                {"external_bonus",SerializeList(external_bonus)},
                {"cp_receive_count",cp_receive_count},
                {"cp_receive_amount",cp_receive_amount}
            };
        }
        
        /// <summary>
        /// Writes six values in fixed order: the two bonuses, login_status, the list, then the two
        /// counters. Both counters are ints, so swapping their writes without swapping the reads
        /// exchanges them without any error: a count of 3 and an amount of 150 would read back as
        /// 150 and 3.
        /// </summary>
        public void Serialize(MemoryStream ms)
        {
            PhotonSerializeUtil.Write(ms,normal_bonus);
            PhotonSerializeUtil.Write(ms,total_bonus);
            PhotonSerializeUtil.Write(ms,login_status);
            PhotonSerializeUtil.WriteClassList(ms,external_bonus);
            PhotonSerializeUtil.Write(ms,cp_receive_count);
            PhotonSerializeUtil.Write(ms,cp_receive_amount);
            
        }
        
        /// <summary>
        /// Mirrors Serialize slot by slot, using ReadClass for the three single objects,
        /// ReadClassList for the list and ReadInt for the counters.
        /// </summary>
        public void Deserialize(MemoryStream ms)
        {
            normal_bonus = PhotonSerializeUtil.ReadClass<IncentiveMaster>(ms);
            total_bonus = PhotonSerializeUtil.ReadClass<IncentiveMaster>(ms);
            login_status = PhotonSerializeUtil.ReadClass<PersonLoginBonus>(ms);
            external_bonus = PhotonSerializeUtil.ReadClassList<ExternalLoginBonusCurrent>(ms);
            cp_receive_count = PhotonSerializeUtil.ReadInt(ms);
            cp_receive_amount = PhotonSerializeUtil.ReadInt(ms);
            
        }
    }
    /// <summary>
    /// Pairs an integer day with an IncentiveMaster content.
    /// </summary>
    [System.Serializable]
    public class LoginBonusIncentiveMaster : IDLiteBase, IPhotonSerializable {
        public int day;
        public IncentiveMaster content;
        
        public LoginBonusIncentiveMaster() {}
        
        public LoginBonusIncentiveMaster(int day,IncentiveMaster content)
        {
            this.day = day;
            this.content = content;
        }
        #pragma warning disable 618
        /// <summary>
        /// Unlike the response classes above, this constructor does not pass dict to the base
        /// constructor. content has no null check, and Serialize calls content.Serialize()
        /// directly, so an instance with null content throws NullReferenceException when turned
        /// into a dictionary.
        /// </summary>
        public LoginBonusIncentiveMaster(System.Collections.IDictionary dict)
        {
            day = ParseInt(GetItem(dict,"day"));
            content = new IncentiveMaster((System.Collections.IDictionary)GetItem(dict,"content"));
        }
        #pragma warning restore 618
        
        public override string ToString()
        {
            return $"LoginBonusIncentiveMaster(day={day}, content={content})";
        }
        
        public override Dictionary<string, object> Serialize()
        {
            return new Dictionary<string, object>
            {
                {"day",day},
                {"content",content.Serialize()}
            };
        }
        
        /// <summary>
        /// Writes day first, then content; Deserialize reads an int and then an IncentiveMaster in
        /// that order.
        /// </summary>
        public void Serialize(MemoryStream ms)
        {
            PhotonSerializeUtil.Write(ms,day);
            PhotonSerializeUtil.Write(ms,content);
            
        }
        
        public void Deserialize(MemoryStream ms)
        {
            day = PhotonSerializeUtil.ReadInt(ms);
            content = PhotonSerializeUtil.ReadClass<IncentiveMaster>(ms);
            
        }
    }
    /// <summary>
    /// Holds one mailbox entry: an integer id, title and body strings, a read flag and created_at
    /// as a 64-bit integer.
    /// </summary>
    [System.Serializable]
    public class MailboxData : IDLiteBase, IPhotonSerializable {
        public int id;
        public string title;
        public string body;
        public bool has_read;
        public long created_at;
        
        public MailboxData() {}
        
        public MailboxData(int id,string title,string body,bool has_read,long created_at)
        {
            this.id = id;
            this.title = title;
            this.body = body;
            this.has_read = has_read;
            this.created_at = created_at;
        }
        #pragma warning disable 618
        /// <summary>
        /// Reads each field by key through the parse helper for its type (int, string, string,
        /// bool, long). The base constructor is not given dict.
        /// </summary>
        public MailboxData(System.Collections.IDictionary dict)
        {
            id = ParseInt(GetItem(dict,"id"));
            title = ParseString(GetItem(dict,"title"));
            body = ParseString(GetItem(dict,"body"));
            has_read = ParseBool(GetItem(dict,"has_read"));
            created_at = ParseLong(GetItem(dict,"created_at"));
        }
        #pragma warning restore 618
        
        /// <summary>
        /// Prints title and body in full, so long bodies make long strings.
        /// </summary>
        public override string ToString()
        {
            return $"MailboxData(id={id}, title={title}, body={body}, has_read={has_read}, created_at={created_at})";
        }
        
        public override Dictionary<string, object> Serialize()
        {
            return new Dictionary<string, object>
            {
                {"id",id},
                {"title",title},
                {"body",body},
                {"has_read",has_read},
                {"created_at",created_at}
            };
        }
        
        /// <summary>
        /// Writes five values with no keys. Reading title and body in swapped order would exchange
        /// the two strings without any error, so the reads must keep this order.
        /// </summary>
        public void Serialize(MemoryStream ms)
        {
            PhotonSerializeUtil.Write(ms,id);
            PhotonSerializeUtil.Write(ms,title);
            PhotonSerializeUtil.Write(ms,body);
            PhotonSerializeUtil.Write(ms,has_read);
            PhotonSerializeUtil.Write(ms,created_at);
            
        }
        
        public void Deserialize(MemoryStream ms)
        {
            id = PhotonSerializeUtil.ReadInt(ms);
            title = PhotonSerializeUtil.ReadString(ms);
            body = PhotonSerializeUtil.ReadString(ms);
            has_read = PhotonSerializeUtil.ReadBool(ms);
            // created_at must be read as a long to match the long written for it; reading it as an
            // int would misalign the stream.
            created_at = PhotonSerializeUtil.ReadLong(ms);
            
        }
    }
    /// <summary>
    /// Wraps a list of MailboxData entries.
    /// </summary>
    [System.Serializable]
    public class MailboxListResponse : IDLiteBase, IPhotonSerializable {
        public List<MailboxData> mailbox_list;
        
        public MailboxListResponse() {}
        
        public MailboxListResponse(List<MailboxData> mailbox_list)
        {
            this.mailbox_list = mailbox_list;
        }
        #pragma warning disable 618
        public MailboxListResponse(System.Collections.IDictionary dict) : base(dict)
        {
            // Each list element is cast to IDictionary and built with the MailboxData dictionary
            // constructor.
            mailbox_list = GetList<MailboxData>(dict,"mailbox_list", o => new MailboxData((System.Collections.IDictionary)o)
            );
        }
        #pragma warning restore 618
        
        public override string ToString()
        {
            return $"MailboxListResponse(mailbox_list={mailbox_list})";
        }
        
        public override Dictionary<string, object> Serialize()
        {
            return new Dictionary<string, object>
            {
                {"mailbox_list",SerializeList(mailbox_list)}
            };
        }
        
        /// <summary>
        /// The list is the whole binary payload, and ReadClassList&lt;MailboxData&gt; in
        /// Deserialize reads it back.
        /// </summary>
        public void Serialize(MemoryStream ms)
        {
            PhotonSerializeUtil.WriteClassList(ms,mailbox_list);
            
        }
        
        public void Deserialize(MemoryStream ms)
        {
            mailbox_list = PhotonSerializeUtil.ReadClassList<MailboxData>(ms);
            
        }
    }
    /// <summary>
    /// Has no fields of its own. Only the dict handed to the base constructor is used, and the
    /// dictionary form is an empty dictionary.
    /// </summary>
    [System.Serializable]
    public class MailboxReadResponse : IDLiteBase, IPhotonSerializable {
        
        public MailboxReadResponse() {}
        
        #pragma warning disable 618
        public MailboxReadResponse(System.Collections.IDictionary dict) : base(dict)
        {
        }
        #pragma warning restore 618
        
        public override string ToString()
        {
            return $"MailboxReadResponse()";
        }
        
        public override Dictionary<string, object> Serialize()
        {
            return new Dictionary<string, object>
            {
            };
        }
        
        /// <summary>
        /// Writes nothing, so the stream position is unchanged. Deserialize likewise reads nothing,
        /// which keeps the two in step when this record sits among others in a stream.
        /// </summary>
        public void Serialize(MemoryStream ms)
        {
            
        }
        
        public void Deserialize(MemoryStream ms)
        {
            
        }
    }
    /// <summary>
    /// Holds an id, display_start and display_end as plain ints, term_start and term_end as
    /// nullable ints, a PlatformType, a message and a bool flag.
    /// </summary>
    [System.Serializable]
    public class MaintenanceNotice : IDLiteBase, IPhotonSerializable {
        public int id;
        public int display_start;
        public int display_end;
        /// <summary>
        /// Only these two time-like fields are nullable; display_start and display_end always carry
        /// an int.
        /// </summary>
        public int? term_start;
        public int? term_end;
        public PlatformType platform;
        public string message;
        public bool is_half_mainte;
        
        public MaintenanceNotice() {}
        
        public MaintenanceNotice(int id,int display_start,int display_end,int? term_start,int? term_end,PlatformType platform,string message,bool is_half_mainte)
        {
            this.id = id;
            this.display_start = display_start;
            this.display_end = display_end;
            this.term_start = term_start;
            this.term_end = term_end;
            this.platform = platform;
            this.message = message;
            this.is_half_mainte = is_half_mainte;
        }
        #pragma warning disable 618
        /// <summary>
        /// term_start and term_end use ParseNullableInt and can come out null, while display_start
        /// and display_end use ParseInt. platform is parsed as an int and cast to PlatformType. The
        /// cast does not check that the number is a defined member, so an unknown value is kept as
        /// is. message uses ParseNullableString.
        /// </summary>
        public MaintenanceNotice(System.Collections.IDictionary dict)
        {
            id = ParseInt(GetItem(dict,"id"));
            display_start = ParseInt(GetItem(dict,"display_start"));
            display_end = ParseInt(GetItem(dict,"display_end"));
            term_start = ParseNullableInt(GetItem(dict,"term_start"));
            term_end = ParseNullableInt(GetItem(dict,"term_end"));
            platform = (PlatformType) ParseInt(GetItem(dict,"platform"));
            message = ParseNullableString (GetItem(dict,"message"));
            is_half_mainte = ParseBool(GetItem(dict,"is_half_mainte"));
        }
        #pragma warning restore 618
        
        public override string ToString()
        {
            return $"MaintenanceNotice(id={id}, display_start={display_start}, display_end={display_end}, term_start={term_start}, term_end={term_end}, platform={platform}, message={message}, is_half_mainte={is_half_mainte})";
        }
        
        /// <summary>
        /// platform is stored as its integer value, matching the cast in the constructor, so the
        /// enum is restored when the dictionary is read back. Each nullable term is boxed: a null
        /// term becomes a null value, and term_start = 5 is stored as a boxed 5.
        /// </summary>
        public override Dictionary<string, object> Serialize()
        {
            return new Dictionary<string, object>
            {
                {"id",id},
                {"display_start",display_start},
                {"display_end",display_end},
                {"term_start",term_start},
                {"term_end",term_end},
                {"platform",(int) platform},
                {"message",message},
                {"is_half_mainte",is_half_mainte}
            };
        }
        
        /// <summary>
        /// Writes eight values in order. At the same positions Deserialize uses
        /// ReadNullable&lt;int&gt; for the two terms and ReadEnum&lt;PlatformType&gt; for platform,
        /// so these slots must keep their types.
        /// </summary>
        public void Serialize(MemoryStream ms)
        {
            PhotonSerializeUtil.Write(ms,id);
            PhotonSerializeUtil.Write(ms,display_start);
            PhotonSerializeUtil.Write(ms,display_end);
            PhotonSerializeUtil.Write(ms,term_start);
            PhotonSerializeUtil.Write(ms,term_end);
            PhotonSerializeUtil.Write(ms,platform);
            PhotonSerializeUtil.Write(ms,message);
            PhotonSerializeUtil.Write(ms,is_half_mainte);
            
        }
        
        public void Deserialize(MemoryStream ms)
        {
            id = PhotonSerializeUtil.ReadInt(ms);
            display_start = PhotonSerializeUtil.ReadInt(ms);
            display_end = PhotonSerializeUtil.ReadInt(ms);
            term_start = PhotonSerializeUtil.ReadNullable<int>(ms);
            term_end = PhotonSerializeUtil.ReadNullable<int>(ms);
            platform = PhotonSerializeUtil.ReadEnum<PlatformType>(ms);
            message = PhotonSerializeUtil.ReadString(ms);
            is_half_mainte = PhotonSerializeUtil.ReadBool(ms);
            
        }
    }
    /// <summary>
    /// Combines a MissionBingoCardMaster, a card-level IncentiveMaster, a list of MissionBingoLine
    /// and a list of MissionBingoPanel. None of the four fields has a null check in the dictionary
    /// constructor or in Serialize, so each must be set before Serialize() is called.
    /// </summary>
    [System.Serializable]
    public class MissionBingoCard : IDLiteBase, IPhotonSerializable {
        public MissionBingoCardMaster bingo_card_m;
        public IncentiveMaster incentive;
        public List<MissionBingoLine> lines;
        public List<MissionBingoPanel> panels;
        
        public MissionBingoCard() {}
        
        public MissionBingoCard(MissionBingoCardMaster bingo_card_m,IncentiveMaster incentive,List<MissionBingoLine> lines,List<MissionBingoPanel> panels)
        {
            this.bingo_card_m = bingo_card_m;
            this.incentive = incentive;
            this.lines = lines;
            this.panels = panels;
        }
        #pragma warning disable 618
        /// <summary>
        /// Both nested objects are built by casting their entries to IDictionary and calling their
        /// dictionary constructors. The base constructor is not given dict.
        /// </summary>
        public MissionBingoCard(System.Collections.IDictionary dict)
        {
            bingo_card_m = new MissionBingoCardMaster((System.Collections.IDictionary)GetItem(dict,"bingo_card_m"));
            incentive = new IncentiveMaster((System.Collections.IDictionary)GetItem(dict,"incentive"));
            lines = GetList<MissionBingoLine>(dict,"lines", o => new MissionBingoLine((System.Collections.IDictionary)o)
            );
            panels = GetList<MissionBingoPanel>(dict,"panels", o => new MissionBingoPanel((System.Collections.IDictionary)o)
            );
        }
        #pragma warning restore 618
        
        public override string ToString()
        {
            return $"MissionBingoCard(bingo_card_m={bingo_card_m}, incentive={incentive}, lines={lines}, panels={panels})";
        }
        
        public override Dictionary<string, object> Serialize()
        {
            return new Dictionary<string, object>
            {
                {"bingo_card_m",bingo_card_m.Serialize()},
                {"incentive",incentive.Serialize()},
                {"lines",SerializeList(lines)},
                {"panels",SerializeList(panels)}
            };
        }
        
        /// <summary>
        /// Writes two single objects, then two lists. Deserialize reads lines before panels with
        /// element-typed readers, so the two WriteClassList calls must keep this order.
        /// </summary>
        public void Serialize(MemoryStream ms)
        {
            PhotonSerializeUtil.Write(ms,bingo_card_m);
            PhotonSerializeUtil.Write(ms,incentive);
            PhotonSerializeUtil.WriteClassList(ms,lines);
            PhotonSerializeUtil.WriteClassList(ms,panels);
            
        }
        
        public void Deserialize(MemoryStream ms)
        {
            bingo_card_m = PhotonSerializeUtil.ReadClass<MissionBingoCardMaster>(ms);
            incentive = PhotonSerializeUtil.ReadClass<IncentiveMaster>(ms);
            lines = PhotonSerializeUtil.ReadClassList<MissionBingoLine>(ms);
            panels = PhotonSerializeUtil.ReadClassList<MissionBingoPanel>(ms);
            
        }
    }
    /// <summary>
    /// Holds an integer id and a list of MissionBingoLineMaster.
    /// </summary>
    [System.Serializable]
    public class MissionBingoCardMaster : IDLiteBase, IPhotonSerializable {
        public int id;
        public List<MissionBingoLineMaster> lines;
        
        public MissionBingoCardMaster() {}
        
        public MissionBingoCardMaster(int id,List<MissionBingoLineMaster> lines)
        {
            this.id = id;
            this.lines = lines;
        }
        #pragma warning disable 618
        public MissionBingoCardMaster(System.Collections.IDictionary dict)
        {
            id = ParseInt(GetItem(dict,"id"));
            // Each list element is built with the MissionBingoLineMaster dictionary constructor.
            lines = GetList<MissionBingoLineMaster>(dict,"lines", o => new MissionBingoLineMaster((System.Collections.IDictionary)o)
            );
        }
        #pragma warning restore 618
        
        public override string ToString()
        {
            return $"MissionBingoCardMaster(id={id}, lines={lines})";
        }
        
        public override Dictionary<string, object> Serialize()
        {
            return new Dictionary<string, object>
            {
                {"id",id},
                {"lines",SerializeList(lines)}
            };
        }
        
        /// <summary>
        /// Writes id, then the list; Deserialize reads them in that order.
        /// </summary>
        public void Serialize(MemoryStream ms)
        {
            PhotonSerializeUtil.Write(ms,id);
            PhotonSerializeUtil.WriteClassList(ms,lines);
            
        }
        
        public void Deserialize(MemoryStream ms)
        {
            id = PhotonSerializeUtil.ReadInt(ms);
            lines = PhotonSerializeUtil.ReadClassList<MissionBingoLineMaster>(ms);
            
        }
    }
    /// <summary>
    /// Holds a bool is_opened and an int index. The binary order, bool then int, follows the field
    /// declarations.
    /// </summary>
    [System.Serializable]
    public class MissionBingoLine : IDLiteBase, IPhotonSerializable {
        public bool is_opened;
        public int index;
        
        public MissionBingoLine() {}
        
        public MissionBingoLine(bool is_opened,int index)
        {
            this.is_opened = is_opened;
            this.index = index;
        }
        #pragma warning disable 618
        public MissionBingoLine(System.Collections.IDictionary dict)
        {
            is_opened = ParseBool(GetItem(dict,"is_opened"));
            index = ParseInt(GetItem(dict,"index"));
        }
        #pragma warning restore 618
        
        public override string ToString()
        {
            return $"MissionBingoLine(is_opened={is_opened}, index={index})";
        }
        
        public override Dictionary<string, object> Serialize()
        {
            return new Dictionary<string, object>
            {
                {"is_opened",is_opened},
                {"index",index}
            };
        }
        
        /// <summary>
        /// Writes the flag before the index, and Deserialize reads ReadBool then ReadInt to match.
        /// </summary>
        public void Serialize(MemoryStream ms)
        {
            PhotonSerializeUtil.Write(ms,is_opened);
            PhotonSerializeUtil.Write(ms,index);
            
        }
        
        public void Deserialize(MemoryStream ms)
        {
            is_opened = PhotonSerializeUtil.ReadBool(ms);
            index = PhotonSerializeUtil.ReadInt(ms);
            
        }
    }
    /// <summary>
    /// Holds an integer line and an IncentiveMaster. MissionBingoCardMaster keeps a list of these,
    /// while MissionBingoCard keeps MissionBingoLine values in a separate list, and neither class
    /// references the other.
    /// </summary>
    [System.Serializable]
    public class MissionBingoLineMaster : IDLiteBase, IPhotonSerializable {
        public int line;
        public IncentiveMaster incentive;
        
        public MissionBingoLineMaster() {}
        
        public MissionBingoLineMaster(int line,IncentiveMaster incentive)
        {
            this.line = line;
            this.incentive = incentive;
        }
        #pragma warning disable 618
        /// <summary>
        /// incentive is built without a null check, and Serialize calls incentive.Serialize()
        /// directly, so a null incentive throws NullReferenceException there.
        /// </summary>
        public MissionBingoLineMaster(System.Collections.IDictionary dict)
        {
            line = ParseInt(GetItem(dict,"line"));
            incentive = new IncentiveMaster((System.Collections.IDictionary)GetItem(dict,"incentive"));
        }
        #pragma warning restore 618
        
        public override string ToString()
        {
            return $"MissionBingoLineMaster(line={line}, incentive={incentive})";
        }
        
        public override Dictionary<string, object> Serialize()
        {
            return new Dictionary<string, object>
            {
                {"line",line},
                {"incentive",incentive.Serialize()}
            };
        }
        
        /// <summary>
        /// Writes line, then incentive; Deserialize reads an int and then an IncentiveMaster.
        /// </summary>
        public void Serialize(MemoryStream ms)
        {
            PhotonSerializeUtil.Write(ms,line);
            PhotonSerializeUtil.Write(ms,incentive);
            
        }
        
        public void Deserialize(MemoryStream ms)
        {
            line = PhotonSerializeUtil.ReadInt(ms);
            incentive = PhotonSerializeUtil.ReadClass<IncentiveMaster>(ms);
            
        }
    }
    /// <summary>
    /// Holds an int coord, a bool is_opened, an int number and an IncentiveMaster.
    /// </summary>
    [System.Serializable]
    public class MissionBingoPanel : IDLiteBase, IPhotonSerializable {
        public int coord;
        public bool is_opened;
        public int number;
        public IncentiveMaster incentive;
        
        public MissionBingoPanel() {}
        
        public MissionBingoPanel(int coord,bool is_opened,int number,IncentiveMaster incentive)
        {
            this.coord = coord;
            this.is_opened = is_opened;
            this.number = number;
            this.incentive = incentive;
        }
        #pragma warning disable 618
        /// <summary>
        /// Reads all four fields by key, and the incentive entry goes straight to the
        /// IncentiveMaster dictionary constructor.
        /// </summary>
        public MissionBingoPanel(System.Collections.IDictionary dict)
        {
            coord = ParseInt(GetItem(dict,"coord"));
            is_opened = ParseBool(GetItem(dict,"is_opened"));
            number = ParseInt(GetItem(dict,"number"));
            incentive = new IncentiveMaster((System.Collections.IDictionary)GetItem(dict,"incentive"));
        }
        #pragma warning restore 618
        
        public override string ToString()
        {
            return $"MissionBingoPanel(coord={coord}, is_opened={is_opened}, number={number}, incentive={incentive})";
        }
        
        /// <summary>
        /// incentive.Serialize() is called without a null check, so incentive must be set before
        /// this runs.
        /// </summary>
        public override Dictionary<string, object> Serialize()
        {
            return new Dictionary<string, object>
            {
                {"coord",coord},
                {"is_opened",is_opened},
                {"number",number},
                {"incentive",incentive.Serialize()}
            };
        }
        
        /// <summary>
        /// Writes coord, is_opened, number, incentive. The bool sits between the two ints, so
        /// Deserialize must keep ReadBool between the two ReadInt calls, or each value is taken by
        /// the wrong reader.
        /// </summary>
        public void Serialize(MemoryStream ms)
        {
            PhotonSerializeUtil.Write(ms,coord);
            PhotonSerializeUtil.Write(ms,is_opened);
            PhotonSerializeUtil.Write(ms,number);
            PhotonSerializeUtil.Write(ms,incentive);
            
        }
        
        public void Deserialize(MemoryStream ms)
        {
            coord = PhotonSerializeUtil.ReadInt(ms);
            is_opened = PhotonSerializeUtil.ReadBool(ms);
            number = PhotonSerializeUtil.ReadInt(ms);
            incentive = PhotonSerializeUtil.ReadClass<IncentiveMaster>(ms);
            
        }
    }
}

/*
 * Describes one present: its id, rewarded contents, title, description, route, image URL and
 * creation time. It converts to and from dictionaries and Photon streams. Title and Description
 * return translated text, while the raw keys stay in the fields and in serialized output.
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
    public class PersonPresent : IDLiteBase, IPhotonSerializable
    {
        public int id;
        public List<IncentiveContent> content_list;
        public string title;
        public string description;
        public ContentRoute route;
        public string image_url;
        public long created_at;

        public PersonPresent() { }

        public PersonPresent(int id, List<IncentiveContent> content_list, string title, string description, ContentRoute route, string image_url, long created_at)
        {
            this.id = id;
            this.content_list = content_list;
            this.title = title;
            this.description = description;
            this.route = route;
            this.image_url = image_url;
            this.created_at = created_at;
        }

        public PersonPresent(IDictionary dict)
        {
            this.id = ParseInt(GetItem(dict, "id"));
            // Each entry in content_list becomes an IncentiveContent, and the order from the
            // dictionary is kept, which CaptionContent depends on.
            this.content_list = GetList<IncentiveContent>(dict, "content_list", (o) =>
            {
                return new IncentiveContent((IDictionary)o);
            });
            this.title = ParseString(GetItem(dict, "title"));
            this.description = ParseString(GetItem(dict, "description"));
            // The route arrives as an integer and is cast straight to ContentRoute.
            this.route = (ContentRoute)ParseInt(GetItem(dict, "route"));

            this.image_url = ParseString(GetItem(dict, "image_url"));
            this.created_at = ParseLong(GetItem(dict, "created_at"));
        }

        /// <summary>
        /// Returns the first content entry, or null when content_list is empty. The predicate is
        /// always true, so no entry is filtered out.
        /// </summary>
        public IncentiveContent CaptionContent { get { return this.content_list.FirstOrDefault(x => true); } }

        public override string ToString()
        {
        	return string.Format("PersonPresent(id={0}, content_list={1}, title={2}, description={3}, route={4}, image_url={5}, created_at={6})",
        		this.id,
        		this.content_list,
        		this.title,
        		this.description,
        		this.route,
        		this.image_url,
        		this.created_at);
        }

        /// <summary>
        /// Translates on every read, while title itself keeps the untranslated value.
        /// </summary>
        public string Title { get { return Localizer.Translate(this.title); } }
        /// <summary>
        /// Same as Title: the stored description is passed through Localizer on each read.
        /// </summary>
        public string Description { get { return Localizer.Translate(this.description); } }
        public override Dictionary<string, object> Serialize()
        {
        	return new Dictionary<string, object>{{"id", this.id},{"content_list", SerializeList<IncentiveContent>(this.content_list)},{"title", this.title},{"description", this.description},{"route", this.route},{"image_url", this.image_url},{"created_at", this.created_at}};
        }

        public void Serialize(System.IO.MemoryStream ms)
        {
      PhotonSerializeUtil.Write(ms, this.id);
      PhotonSerializeUtil.WriteClassList<IncentiveContent>(ms, this.content_list);
      PhotonSerializeUtil.Write(ms, this.title);
      PhotonSerializeUtil.Write(ms, this.description);
      // route is read back with ReadEnum in Deserialize, so the write and read types must stay
      // paired.
      PhotonSerializeUtil.Write(ms, this.route);
      PhotonSerializeUtil.Write(ms, this.image_url);
      PhotonSerializeUtil.Write(ms, this.created_at);
        }

        public void Deserialize(System.IO.MemoryStream ms)
        {
      // Reads follow the write order of Serialize.
      this.id = PhotonSerializeUtil.ReadInt(ms);
      this.content_list = PhotonSerializeUtil.ReadClassList<IncentiveContent>(ms);
      this.title = PhotonSerializeUtil.ReadString(ms);
      this.description = PhotonSerializeUtil.ReadString(ms);
      this.route = PhotonSerializeUtil.ReadEnum<ContentRoute>(ms);
      this.image_url = PhotonSerializeUtil.ReadString(ms);
      this.created_at = PhotonSerializeUtil.ReadLong(ms);
        }
    }
}

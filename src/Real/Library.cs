/*
 * Reads and writes entities as XML. LoadLibrary fills a name-keyed table of blueprints, each built
 * on a copy of an earlier blueprint that it names. LoadInstance and SaveInstance turn a tree of
 * instances into nested elements and back, with field values as integer, float and string children
 * and subinstances under a contain element. Documents are loaded with no resolver, so external
 * references are not fetched.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;



namespace Real
{
	public class Library
	{
		private const string TAG_LIBRARY = "library";

		private const string TAG_BLUEPRINT = "blueprint";
		private const string TAG_INSTANCE = "instance";

		private const string TAG_INTEGER = "integer";
		private const string TAG_FLOAT = "float";
		private const string TAG_STRING = "string";

		private const string TAG_CONTAIN = "contain";



		private const string ATTRIBUTE_NAME = "name";
		private const string ATTRIBUTE_RESREF = "resref";
		private const string ATTRIBUTE_INHERIT = "inherit";



		private const string XML_VERSION = "1.0";
		private const string XML_ENCODING = "";



		private SortedDictionary<string, Entity> _lib = new SortedDictionary<string, Entity>();



		/// <summary>
		/// Returns null for an unknown name; setting a name already present replaces its entity.
		/// </summary>
		public Entity this[string name]
		{
			get
			{
				Entity entity = null;

				_lib.TryGetValue(name, out entity);

				return entity;
			}
			set
			{
				_lib[name] = value;
			}
		}



		public Library()
		{
		}

		public Library(string path)
		{
			LoadLibrary(path);
		}



		public void LoadLibrary(string path)
		{
			XmlDocument xml = new XmlDocument();

			xml.XmlResolver = null;
			xml.Load(path);

			// Only blueprint elements directly under the library root are read, and a later
			// blueprint with the same resref replaces the earlier one.
			foreach(XmlNode node in xml[TAG_LIBRARY])
			{
				XmlElement child = node as XmlElement;

				if(child == null)
				{
					continue;
				}
				if(child.Name != TAG_BLUEPRINT)
				{
					continue;
				}

				string inherit = child.GetAttribute(ATTRIBUTE_INHERIT);

				// The child starts from a copy of its parent, which stays as it was. The parent
				// must appear earlier in the file; a later or unknown name gives an empty start.
				Entity entity = inherit == "" ? new Entity() : new Entity(this[inherit]);

				this[child.GetAttribute(ATTRIBUTE_RESREF)] = LoadEntity(entity, child);
			}
		}

		private Entity LoadEntity(XmlElement from)
		{
			return LoadEntity(new Entity(), from);
		}

		private Entity LoadEntity(Entity entity, XmlElement source)
		{
			foreach(XmlNode node in source)
			{
				XmlElement child = node as XmlElement;

				if(child == null)
				{
					continue;
				}
				switch(child.Name)
				{
					case TAG_INTEGER:
						// Non-numeric text throws FormatException and aborts the whole load; a
						// repeated name keeps the last value.
						entity.Integer[child.GetAttribute(ATTRIBUTE_NAME)] = Convert.ToInt64(child.InnerText);

						break;
					case TAG_FLOAT:
						// Invariant culture reads the decimal point as '.' whatever the machine's
						// locale, and SaveEntity writes with the same culture so values
						// round-trip.
						entity.Float[child.GetAttribute(ATTRIBUTE_NAME)] = Double.Parse(child.InnerText, CultureInfo.InvariantCulture);

						break;
					case TAG_STRING:
						entity.String[child.GetAttribute(ATTRIBUTE_NAME)] = child.InnerText;

						break;
				}
			}

			return entity;
		}



		private XmlElement SaveEntity(XmlElement to, Entity entity)
		{
			foreach(string key in entity.Integer.Keys)
			{
				XmlElement child = to.OwnerDocument.CreateElement(TAG_INTEGER);

				child.SetAttribute(ATTRIBUTE_NAME, key);
				child.InnerText = entity.Integer[key].ToString();

				to.AppendChild(child);
			}

			foreach(string key in entity.Float.Keys)
			{
				XmlElement child = to.OwnerDocument.CreateElement(TAG_FLOAT);

				child.SetAttribute(ATTRIBUTE_NAME, key);
				child.InnerText = entity.Float[key].ToString(CultureInfo.InvariantCulture);

				to.AppendChild(child);
			}

			foreach(string key in entity.String.Keys)
			{
				XmlElement child = to.OwnerDocument.CreateElement(TAG_STRING);

				child.SetAttribute(ATTRIBUTE_NAME, key);
				child.InnerText = entity.String[key];

				to.AppendChild(child);
			}

			return to;
		}



		private Instance LoadInstance(XmlElement from)
		{
			Instance to = new Instance(LoadEntity(from), null);
			// Indexing by tag name returns only the first contain element; any further ones are
			// ignored.
			XmlElement sub = from[TAG_CONTAIN];

			if(sub != null)
			{
				foreach(XmlNode node in sub)
				{
					XmlElement child = node as XmlElement;

					if(child == null)
					{
						continue;
					}
					if(child.Name == TAG_INSTANCE)
					{
						// Setting Parent appends the child to this instance's list, so file order
						// becomes child order.
						LoadInstance(child).Parent = to;

						continue;
					}
				}
			}

			return to;
		}

		public XmlElement SaveInstance(Instance instance, XmlElement to)
		{
			// Fields are written before contain, and on reload LoadEntity skips the contain
			// element because its name matches no field tag.
			SaveEntity(to, instance);

			XmlElement sub = to.OwnerDocument.CreateElement(TAG_CONTAIN);

			to.AppendChild(sub);

			foreach(Instance child in instance.Container)
			{
				sub.AppendChild(SaveInstance(child, to.OwnerDocument.CreateElement(TAG_INSTANCE)));
			}

			return to;
		}



		public Instance LoadInstance(string path)
		{
			XmlDocument xml = new XmlDocument();

			xml.XmlResolver = null;
			xml.Load(path);

			// If the root has another name, the indexer returns null and loading then fails.
			return LoadInstance(xml[TAG_INSTANCE]);
		}

		public void SaveInstance(Instance instance, string path)
		{
			XmlDocument xml = new XmlDocument();

			xml.AppendChild(xml.CreateXmlDeclaration(XML_VERSION, XML_ENCODING, ""));
			xml.AppendChild(SaveInstance(instance, xml.CreateElement(TAG_INSTANCE)));

			xml.Save(path);
		}
	}
}

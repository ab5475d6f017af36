// Stand-in for the SimpleJSON library: JSON.Parse and a node tree read through string and int
// indexers (and set through the string one), Value/AsInt/AsFloat/AsBool/AsArray/AsObject, Count,
// Childs, keys and ToString.
// Parsing and writing are handed on to Newtonsoft.Json; every node wraps a JToken, so a value set
// through one node is seen through every other node on the same token.
// A missing key, an index out of range and a JSON null all give a node that compares equal to
// null, whose Value is "" and which converts to a null string.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SimpleJSON
{
	public static class JSON
	{
		// Empty or blank text gives null; text that is not JSON throws.
		public static JSONNode Parse(string aJSON)
		{
			if (string.IsNullOrWhiteSpace(aJSON))
				return null;
			JsonTextReader reader = new JsonTextReader(new StringReader(aJSON));
			// Strings stay as written (no date conversion) and numbers keep their text.
			reader.DateParseHandling = DateParseHandling.None;
			reader.FloatParseHandling = FloatParseHandling.Decimal;
			JToken token = JToken.ReadFrom(reader);
			return JSONNode.Wrap(token);
		}
	}

	public class JSONNode
	{
		internal readonly JToken Token;

		internal JSONNode(JToken token)
		{
			Token = token;
		}

		internal static JSONNode Wrap(JToken token)
		{
			if (token is JObject o) return new JSONClass(o);
			if (token is JArray a) return new JSONArray(a);
			if (token == null || token.Type == JTokenType.Null || token.Type == JTokenType.Undefined)
				return new JSONNode(null);
			return new JSONNode(token);
		}

		// True for a missing key, an index out of range and a JSON null.
		internal bool IsMissing
		{
			get { return Token == null; }
		}

		public virtual JSONNode this[string aKey]
		{
			get
			{
				JObject o = Token as JObject;
				if (o == null) return new JSONNode(null);
				return Wrap(o[aKey]);
			}
			set
			{
				JObject o = Token as JObject;
				if (o == null)
					throw new InvalidOperationException("JSON: a key can only be set on an object");
				o[aKey] = ToToken(value);
			}
		}

		public virtual JSONNode this[int aIndex]
		{
			get
			{
				if (Token is JArray a)
					return (aIndex >= 0 && aIndex < a.Count) ? Wrap(a[aIndex]) : new JSONNode(null);
				if (Token is JObject o)
				{
					int i = 0;
					foreach (JProperty p in o.Properties())
					{
						if (i++ == aIndex) return Wrap(p.Value);
					}
				}
				return new JSONNode(null);
			}
		}

		internal static JToken ToToken(JSONNode node)
		{
			if (node == null || node.Token == null) return JValue.CreateNull();
			// A token that already has a parent is copied by Newtonsoft when it is attached.
			return node.Token;
		}

		// Children count of an object or an array; 0 for a single value or a missing node.
		public virtual int Count
		{
			get
			{
				if (Token is JArray a) return a.Count;
				if (Token is JObject o) return o.Count;
				return 0;
			}
		}

		// The values of an object or the items of an array.
		public virtual IEnumerable<JSONNode> Childs
		{
			get
			{
				if (Token is JArray a)
				{
					foreach (JToken t in a) yield return Wrap(t);
				}
				else if (Token is JObject o)
				{
					foreach (JProperty p in o.Properties()) yield return Wrap(p.Value);
				}
			}
		}

		// The text of a single value: a string as it is, a number as written, true/false;
		// "" for a missing node or JSON null; the JSON text for an object or an array.
		public virtual string Value
		{
			get
			{
				if (Token == null) return "";
				if (Token is JValue v)
				{
					switch (v.Type)
					{
						case JTokenType.String: return (string)v.Value;
						case JTokenType.Boolean: return ((bool)v.Value) ? "true" : "false";
						case JTokenType.Integer:
						case JTokenType.Float:
							return Convert.ToString(v.Value, CultureInfo.InvariantCulture);
						default: return Convert.ToString(v.Value, CultureInfo.InvariantCulture) ?? "";
					}
				}
				return Token.ToString(Formatting.None);
			}
		}

		// Whole numbers; a number with a fraction is cut toward zero; anything else gives 0.
		public virtual int AsInt
		{
			get
			{
				string s = Value;
				int i;
				if (int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) return i;
				double d;
				if (double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d)
					&& d >= int.MinValue && d <= int.MaxValue)
					return (int)d;
				return 0;
			}
		}

		// A number written in the text; anything else gives 0.
		public virtual float AsFloat
		{
			get
			{
				double d;
				if (double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return (float)d;
				return 0f;
			}
		}

		// true/"true" (any case) and any non-zero number are true; everything else is false.
		public virtual bool AsBool
		{
			get
			{
				string s = Value;
				bool b;
				if (bool.TryParse(s, out b)) return b;
				double d;
				if (double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return d != 0.0;
				return false;
			}
		}

		// Null unless this node is an array / an object.
		public virtual JSONArray AsArray
		{
			get { return this as JSONArray; }
		}

		public virtual JSONClass AsObject
		{
			get { return this as JSONClass; }
		}

		// Compact JSON text; "" for a missing node.
		public override string ToString()
		{
			if (Token == null) return "";
			return Token.ToString(Formatting.None);
		}

		public static implicit operator JSONNode(string s)
		{
			return new JSONNode(s == null ? null : new JValue(s));
		}

		public static implicit operator string(JSONNode d)
		{
			return (d == null) ? null : d.Value;
		}

		public static bool operator ==(JSONNode a, object b)
		{
			bool aNull = ReferenceEquals(a, null) || a.IsMissing;
			if (b == null) return aNull;
			if (ReferenceEquals(a, b)) return true;
			JSONNode bn = b as JSONNode;
			if (bn != null)
			{
				bool bNull = bn.IsMissing;
				if (aNull || bNull) return aNull && bNull;
				return ReferenceEquals(a.Token, bn.Token);
			}
			return false;
		}

		public static bool operator !=(JSONNode a, object b)
		{
			return !(a == b);
		}

		public override bool Equals(object obj)
		{
			return this == obj;
		}

		public override int GetHashCode()
		{
			return Token == null ? 0 : Token.GetHashCode();
		}
	}

	public class JSONClass : JSONNode
	{
		internal JSONClass(JObject o) : base(o) { }

		public IEnumerable<string> keys
		{
			get
			{
				foreach (JProperty p in ((JObject)Token).Properties()) yield return p.Name;
			}
		}
	}

	public class JSONArray : JSONNode, IEnumerable<JSONNode>
	{
		internal JSONArray(JArray a) : base(a) { }

		public IEnumerator<JSONNode> GetEnumerator()
		{
			return Childs.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}

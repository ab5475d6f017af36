// Stand-in for Unity's JsonUtility: public fields (not properties) to and from JSON, through Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
	public static class JsonUtility
	{
		// Public instance fields only; engine object references and delegates are left out.
		sealed class FieldsOnly : DefaultContractResolver
		{
			protected override List<MemberInfo> GetSerializableMembers(Type objectType)
			{
				List<MemberInfo> members = new List<MemberInfo>();
				// Only public fields are gathered. Unity's JsonUtility also reads and writes
				// private fields marked [SerializeField], which this stub leaves out.
				foreach (FieldInfo f in objectType.GetFields(BindingFlags.Instance | BindingFlags.Public))
				{
					if (f.IsNotSerialized || f.IsInitOnly) continue;
					if (typeof(Object).IsAssignableFrom(f.FieldType) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					members.Add(f);
				}
				return members;
			}

			// A class without a parameterless constructor is made empty, without running a constructor.
			protected override JsonObjectContract CreateObjectContract(Type objectType)
			{
				JsonObjectContract c = base.CreateObjectContract(objectType);
				if (!objectType.IsValueType && objectType.GetConstructor(Type.EmptyTypes) == null)
				{
					c.OverrideCreator = null;
					c.CreatorParameters.Clear();
					c.DefaultCreator = () => System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(objectType);
					c.DefaultCreatorNonPublic = false;
				}
				return c;
			}

			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				JsonProperty p = base.CreateProperty(member, memberSerialization);
				p.Readable = true;
				p.Writable = true;
				return p;
			}
		}

		static readonly JsonSerializerSettings settings = new JsonSerializerSettings
		{
			ContractResolver = new FieldsOnly(),
			MissingMemberHandling = MissingMemberHandling.Ignore,
			ObjectCreationHandling = ObjectCreationHandling.Replace,
			DateParseHandling = DateParseHandling.None,
			NullValueHandling = NullValueHandling.Ignore,
			ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
			// A value of the wrong type is skipped, as Unity does; malformed JSON is rejected before.
			Error = (sender, args) => { args.ErrorContext.Handled = true; }
		};

		static readonly JsonSerializerSettings writeSettings = new JsonSerializerSettings
		{
			ContractResolver = new FieldsOnly(),
			ReferenceLoopHandling = ReferenceLoopHandling.Ignore
		};

		public static T FromJson<T>(string json)
		{
			if (string.IsNullOrEmpty(json)) return default(T);
			JToken token;
			try
			{
				using (JsonTextReader reader = new JsonTextReader(new System.IO.StringReader(json)) { DateParseHandling = DateParseHandling.None })
					token = JToken.Load(reader);
			}
			catch (JsonReaderException e) { throw new ArgumentException("JSON parse error: " + e.Message, e); }
			// A top-level JSON array or primitive is converted here, and so is a
			// UnityEngine.Object type with no check. Unity's FromJson accepts only a plain class
			// or struct and throws an ArgumentException for an engine object type.
			return token.ToObject<T>(JsonSerializer.Create(settings));
		}

		public static string ToJson(object obj)
		{
			if (obj == null) return "";
			return JsonConvert.SerializeObject(obj, writeSettings);
		}
	}
}

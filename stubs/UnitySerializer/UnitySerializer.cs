// Stand-in for the UnitySerializer plug-in's UnitySerializer (save format): plain C#, hands the work on to Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Serialization {
	public static class UnitySerializer {
		static readonly JsonSerializerSettings settings = new JsonSerializerSettings {
			TypeNameHandling = TypeNameHandling.Auto,
			TypeNameAssemblyFormatHandling = TypeNameAssemblyFormatHandling.Simple,
			PreserveReferencesHandling = PreserveReferencesHandling.Objects,
			ReferenceLoopHandling = ReferenceLoopHandling.Serialize,
			ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
			ObjectCreationHandling = ObjectCreationHandling.Replace,
			ContractResolver = new FieldResolver(),
			SerializationBinder = new SaveBinder()
		};

		public static byte[] Serialize(object item) {
			return Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(item, typeof(object), settings));
		}

		public static T Deserialize<T>(byte[] data) {
			return JsonConvert.DeserializeObject<T>(Encoding.UTF8.GetString(data), settings);
		}

		// Every instance field, public or private, of the type and its bases; properties are skipped.
		class FieldResolver : DefaultContractResolver {
			protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization) {
				var list = new List<JsonProperty>();
				var names = new HashSet<string>();
				for (Type t = type; t != null && t != typeof(object); t = t.BaseType) {
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						if ((f.Attributes & FieldAttributes.NotSerialized) != 0 || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
						JsonProperty p = CreateProperty(f, memberSerialization);
						p.Readable = true;
						p.Writable = true;
						p.Ignored = false;
						if (!names.Add(p.PropertyName)) p.PropertyName = t.Name + "." + p.PropertyName;
						list.Add(p);
					}
				}
				return list;
			}

			protected override JsonObjectContract CreateObjectContract(Type objectType) {
				JsonObjectContract c = base.CreateObjectContract(objectType);
				// Types without a parameterless constructor come back as a blank object whose fields are then set.
				if (c.DefaultCreator == null && !objectType.IsAbstract && !objectType.IsInterface) {
					c.DefaultCreator = () => RuntimeHelpers.GetUninitializedObject(objectType);
					c.DefaultCreatorNonPublic = false;
				}
				return c;
			}
		}

		// Type names in the data may only name the game's and the stand-ins' types, plain collections and values.
		class SaveBinder : DefaultSerializationBinder {
			public override Type BindToType(string assemblyName, string typeName) {
				Type t = null;
				try {
					t = base.BindToType(assemblyName, typeName);
				} catch (JsonSerializationException) {
					// Data saved by a build whose assembly had another name: look the type up by name alone.
					t = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(typeName)).FirstOrDefault(x => x != null);
					if (t == null) throw;
				}
				if (!Allowed(t)) throw new JsonSerializationException("type not allowed in saved data: " + typeName);
				return t;
			}

			static bool Allowed(Type t) {
				if (t.IsArray) return Allowed(t.GetElementType());
				if (t.IsGenericType && t.GetGenericArguments().Any(a => !Allowed(a))) return false;
				if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(Guid) || t == typeof(DateTime) || t == typeof(decimal) || t == typeof(TimeSpan)) return true;
				if (t.Namespace == "System.Collections.Generic") return true;
				string asm = t.Assembly.GetName().Name;
				return !(asm.StartsWith("System") || asm.StartsWith("Microsoft") || asm == "mscorlib" || asm == "netstandard" || asm == "Newtonsoft.Json");
			}
		}
	}
}

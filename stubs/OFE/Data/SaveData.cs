// Stands in for the OFE engine's saved data: the object's public fields and properties as JSON.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace VisionRiders.OFE.Data {

	/// <summary>Saved data follows into members whose type carries this mark.</summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
	public sealed class OFEdataSerializeAttribute : Attribute { }

	/// <summary>A member with this mark is not saved.</summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public sealed class OFEdataIgnoreAttribute : Attribute { }

	public abstract class SaveData {

		public enum Location { PersonalDocuments, AppInstallDirectory }

		/// <summary>The folder under Core.UserFolder that user files go to.</summary>
		public static string UserFolderName { get; set; } = Assembly.GetEntryAssembly()?.GetName().Name ?? "OFE";

		static readonly JsonSerializerOptions options = new JsonSerializerOptions {
			IncludeFields = true,
			WriteIndented = true,
			ReferenceHandler = ReferenceHandler.IgnoreCycles,
			NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals,
			Converters = { new JsonStringEnumConverter() },
			TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { keepSavedMembers } },
		};

		string fileName;

		[OFEdataIgnore]
		public Location Destination { get; set; }

		[OFEdataIgnore]
		public string PathAndFilename {
			get {
				if (fileName == null)
					return null;
				if (Destination == Location.PersonalDocuments)
					return Path.Combine(Core.UserFolder, UserFolderName, fileName);
				return Path.Combine(Core.Directory, "Save Data", fileName);
			}
		}

		/// <summary>True when the last file read was missing or unreadable.</summary>
		[OFEdataIgnore]
		public bool FileWasBad { get; private set; }

		public void Save() {
			Directory.CreateDirectory(Path.GetDirectoryName(PathAndFilename));
			File.WriteAllText(PathAndFilename, JsonSerializer.Serialize(this, GetType(), options));
		}

		public void SaveToUser(string name) {
			use(Location.PersonalDocuments, name);
			Save();
		}

		public void SaveToLocal(string name) {
			use(Location.AppInstallDirectory, name);
			Save();
		}

		public void LoadFromUser(string name) {
			use(Location.PersonalDocuments, name);
			load();
		}

		public void LoadFromLocal(string name) {
			use(Location.AppInstallDirectory, name);
			load();
		}

		/// <summary>Brings back the defaults and saves them under the name.</summary>
		public void Reinitialize(string name) {
			copyFrom(Activator.CreateInstance(GetType(), true));
			fileName = name;
			Save();
		}

		/// <summary>Keeps a copy of the data's file beside it.</summary>
		public static void Backup(SaveData data) {
			if (File.Exists(data.PathAndFilename))
				File.Copy(data.PathAndFilename, data.PathAndFilename + ".backup", true);
		}

		void use(Location destination, string name) {
			Destination = destination;
			fileName = name;
		}

		void load() {
			try {
				copyFrom(JsonSerializer.Deserialize(File.ReadAllText(PathAndFilename), GetType(), options));
				FileWasBad = false;
			}
			catch (Exception exception) when (exception is IOException || exception is JsonException || exception is NotSupportedException || exception is UnauthorizedAccessException) {
				FileWasBad = true;
			}
		}

		void copyFrom(object other) {
			foreach (FieldInfo field in GetType().GetFields(BindingFlags.Public | BindingFlags.Instance).Where(saved))
				field.SetValue(this, field.GetValue(other));
			foreach (PropertyInfo property in GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(saved))
				if (property.CanWrite && property.SetMethod.IsPublic && property.GetIndexParameters().Length == 0)
					property.SetValue(this, property.GetValue(other));
		}

		static bool saved(MemberInfo member) {
			Type type = member is FieldInfo field ? field.FieldType : ((PropertyInfo)member).PropertyType;
			return !member.IsDefined(typeof(OFEdataIgnoreAttribute), true) && serializable(type);
		}

		static void keepSavedMembers(JsonTypeInfo info) {
			if (info.Kind != JsonTypeInfoKind.Object)
				return;
			// Saved classes need no parameterless constructor: their members are filled in as read.
			if (!info.Type.IsValueType && info.Type.GetConstructor(Type.EmptyTypes) == null)
				info.CreateObject = () => RuntimeHelpers.GetUninitializedObject(info.Type);
			for (int i = info.Properties.Count - 1; i >= 0; i--) {
				JsonPropertyInfo property = info.Properties[i];
				if ((property.AttributeProvider?.IsDefined(typeof(OFEdataIgnoreAttribute), true) ?? false) || !serializable(property.PropertyType))
					info.Properties.RemoveAt(i);
			}
		}

		/// <summary>Plain values, the engine's own types, marked types and collections of them.</summary>
		static bool serializable(Type type) {
			if (type.IsArray)
				return serializable(type.GetElementType());
			if (type.IsGenericType && (type.Namespace == "System.Collections.Generic" || type == typeof(Nullable<>).MakeGenericType(type.GetGenericArguments())))
				return type.GetGenericArguments().All(serializable);
			return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(TimeSpan) || type == typeof(DateTime)
				|| (type.IsValueType && type.Assembly == typeof(SaveData).Assembly) || type.IsDefined(typeof(OFEdataSerializeAttribute), false);
		}

	}

}

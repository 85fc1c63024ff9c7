using System;
using UnityEngine;

namespace Scope.Publishing
{
		// These attributes allow us to communicate metadata about C# objects
		// to the publishing tools, without the runtime code having to depend on the publishing tools

		/// <summary>
		/// Marks a field or property for the publishing tools.
		/// </summary>
		[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
		public class WorkLinkPublishAttribute : Attribute { }

		/// <summary>
		/// Marks a class or struct whose data members are handled by the publishing tools,
		/// with the access levels given for its properties and fields.
		/// </summary>
		[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, AllowMultiple = false, Inherited = true)]
		public class WorkLinkPublishAllDataMembersAttribute : Attribute
		{
				/// <summary>
				/// Both default to PublicOnly, so non-public members are left out unless set
				/// otherwise here.
				/// </summary>
				public SerializationAccessLevel PropertiesAccessLevel { get; set; } = SerializationAccessLevel.PublicOnly;
				public SerializationAccessLevel FieldsAccessLevel { get; set; } = SerializationAccessLevel.PublicOnly;
		}

		/// <summary>
		/// Not inherited. Allow child classes to be copied with an extension method marked as accepting parent type argument
		/// </summary>
		[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, AllowMultiple = false, Inherited = false)]
		public class WorkLinkPublishIncludeSuperClass : Attribute { }
}

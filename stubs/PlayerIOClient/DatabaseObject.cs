// Stand-in for the PlayerIOClient library's DatabaseObject and DatabaseArray (see README): an
// object of a BigDB table, a key and its named properties.
using System;
using System.Collections.Generic;

namespace PlayerIOClient
{
	public class DatabaseObject
	{
		private readonly Dictionary<string, object> properties = new Dictionary<string, object>();

		internal DatabaseObject(string table, string key)
		{
			Table = table;
			Key = key;
		}

		/// <summary>The table this object was loaded from.</summary>
		internal string Table { get; private set; }

		public string Key { get; private set; }

		/// <summary>The names of the properties, in the order they were first set.</summary>
		public ICollection<string> Properties
		{
			get { return properties.Keys; }
		}

		public bool Contains(string propertyExpression)
		{
			return propertyExpression != null && properties.ContainsKey(propertyExpression);
		}

		/// <summary>The property's value; null if it is not set.</summary>
		public object GetValue(string propertyExpression)
		{
			object value;
			if (propertyExpression == null || !properties.TryGetValue(propertyExpression, out value))
			{
				return null;
			}
			return value;
		}

		/// <summary>The property as a string; null if it is not set.</summary>
		public string GetString(string propertyExpression)
		{
			object value = GetValue(propertyExpression);
			return value == null ? null : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
		}

		/// <summary>The property as an int; 0 if it is not set.</summary>
		public int GetInt(string propertyExpression)
		{
			object value = GetValue(propertyExpression);
			return value == null ? 0 : Convert.ToInt32(value, System.Globalization.CultureInfo.InvariantCulture);
		}

		public DatabaseObject Set(string property, int value) { return Put(property, value); }

		public DatabaseObject Set(string property, uint value) { return Put(property, value); }

		public DatabaseObject Set(string property, long value) { return Put(property, value); }

		public DatabaseObject Set(string property, double value) { return Put(property, value); }

		public DatabaseObject Set(string property, float value) { return Put(property, value); }

		public DatabaseObject Set(string property, byte[] value) { return Put(property, value); }

		public DatabaseObject Set(string property, DateTime value) { return Put(property, value); }

		public DatabaseObject Set(string property, bool value) { return Put(property, value); }

		public DatabaseObject Set(string property, DatabaseArray value) { return Put(property, value); }

		public DatabaseObject Set(string property, DatabaseObject value) { return Put(property, value); }

		public DatabaseObject Set(string property, string value) { return Put(property, value); }

		internal DatabaseObject Put(string property, object value)
		{
			if (string.IsNullOrEmpty(property))
			{
				throw new PlayerIOError("A property needs a name");
			}
			properties[property] = value;
			return this;
		}

		/// <summary>A deep copy, so what a caller holds and what the table holds change apart.</summary>
		internal DatabaseObject Copy()
		{
			DatabaseObject copy = new DatabaseObject(Table, Key);
			foreach (KeyValuePair<string, object> property in properties)
			{
				copy.properties[property.Key] = CopyValue(property.Value);
			}
			return copy;
		}

		internal static object CopyValue(object value)
		{
			if (value is DatabaseObject)
			{
				return ((DatabaseObject)value).Copy();
			}
			if (value is DatabaseArray)
			{
				return ((DatabaseArray)value).Copy();
			}
			if (value is byte[])
			{
				return ((byte[])value).Clone();
			}
			return value;
		}
	}

	/// <summary>An array value of a DatabaseObject. The game only tests values for this type, so it holds nothing.</summary>
	public class DatabaseArray
	{
		internal DatabaseArray Copy()
		{
			return new DatabaseArray();
		}
	}
}

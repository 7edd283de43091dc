// Stands in for UnityScript.Lang.UnityRuntimeServices, the late-bound member access that UnityScript compiles untyped code to.
using System;
using System.Collections;
using System.Reflection;
using Boo.Lang.Runtime;

namespace UnityScript.Lang
{
	public static class UnityRuntimeServices
	{
		// "length" of arrays, collections and strings; else a public field or property.
		public static object GetProperty(object target, string name)
		{
			if (name == "length" && target is string) return ((string)target).Length;
			if (name == "length" && target is ICollection) return ((ICollection)target).Count;
			Type type = target.GetType();
			FieldInfo field = type.GetField(name, BindingFlags.Public | BindingFlags.Instance);
			if (field != null) return field.GetValue(target);
			PropertyInfo property = type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
			if (property != null && property.GetIndexParameters().Length == 0) return property.GetValue(target, BindingFlags.DoNotWrapExceptions, null, null, null);
			throw new MissingMemberException(type.FullName, name);
		}

		// A Type target calls its public static method (base classes included), else the target's public instance method;
		// found by name and argument count, most derived class first.
		public static object Invoke(object target, string name, object[] args, Type scriptBaseType)
		{
			Type type = target as Type;
			BindingFlags flags = BindingFlags.Public | BindingFlags.DeclaredOnly | (type != null ? BindingFlags.Static : BindingFlags.Instance);
			object self = type != null ? null : target;
			if (type == null) type = target.GetType();
			for (Type t = type; t != null; t = t.BaseType) {
				foreach (MethodInfo method in t.GetMethods(flags)) {
					ParameterInfo[] parameters = method.GetParameters();
					if (method.Name != name || parameters.Length != args.Length) continue;
					object[] values = new object[args.Length];
					for (int i = 0; i < args.Length; i++) values[i] = RuntimeServices.Coerce(args[i], parameters[i].ParameterType);
					return method.Invoke(self, BindingFlags.DoNotWrapExceptions, null, values, null);
				}
			}
			throw new MissingMethodException(type.FullName, name);
		}

		public static Type GetTypeOf(object value)
		{
			return value == null ? null : value.GetType();
		}

		// A list's enumerator remembers its position, so Update can write a changed value-type item back.
		public static IEnumerator GetEnumerator(object collection)
		{
			if (collection is IEnumerator) return (IEnumerator)collection;
			if (collection is IList && !((IList)collection).IsReadOnly) return new ListEnumerator((IList)collection);
			return ((IEnumerable)collection).GetEnumerator();
		}

		// Reference values were changed in place: nothing to write back.
		public static void Update(IEnumerator enumerator, object newValue)
		{
			if (newValue is ValueType && enumerator is ListEnumerator) ((ListEnumerator)enumerator).Set(newValue);
		}

		private class ListEnumerator : IEnumerator
		{
			private IList list;
			private int index = -1;

			public ListEnumerator(IList list)
			{
				this.list = list;
			}

			public object Current {
				get { return list[index]; }
			}

			public bool MoveNext()
			{
				return ++index < list.Count;
			}

			public void Reset()
			{
				index = -1;
			}

			public void Set(object value)
			{
				list[index] = value;
			}
		}
	}
}

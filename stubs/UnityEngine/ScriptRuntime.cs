// Stand-in of the script runtime the scripts were compiled against: UnityScript's growable Array and
// built-ins.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace UnityScript.Lang
{
	public class Array : IEnumerable
	{
		readonly List<object> items = new List<object>();
		public Array() { }
		public Array(IEnumerable collection) { foreach (object o in collection) items.Add(o); }
		public static implicit operator Array(System.Array a) { return new Array((IEnumerable)a); }

		public int length { get { return items.Count; } set { while (items.Count > value) items.RemoveAt(items.Count - 1); while (items.Count < value) items.Add(null); } }
		public object this[int i]
		{
			get { return items[i]; }
			set { while (items.Count <= i) items.Add(null); items[i] = value; }
		}
		public void Add(object o) { items.Add(o); }
		public int Push(object o) { items.Add(o); return items.Count; }
		public object Pop() { object o = items[items.Count - 1]; items.RemoveAt(items.Count - 1); return o; }
		public int Unshift(object o) { items.Insert(0, o); return items.Count; }
		public void Clear() { items.Clear(); }
		public void RemoveAt(int i) { items.RemoveAt(i); }
		public Array Concat(Array other) { Array r = new Array(items); r.items.AddRange(other.items); return r; }
		public string Join(string separator) { return string.Join(separator, items); }
		public System.Array ToBuiltin(Type type)
		{
			System.Array a = System.Array.CreateInstance(type, items.Count);
			for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
			return a;
		}
		public IEnumerator GetEnumerator() { return items.GetEnumerator(); }
		public override string ToString() { return Join(","); }
	}

	public static class UnityBuiltins
	{
		static readonly Regex number = new Regex(@"^\s*[-+]?(\d+\.?\d*|\.\d+)([eE][-+]?\d+)?");
		public static int parseInt(string s)
		{
			Match m = new Regex(@"^\s*[-+]?\d+").Match(s ?? "");
			return m.Success ? int.Parse(m.Value, CultureInfo.InvariantCulture) : 0;
		}

		public static float parseFloat(string s)
		{
			Match m = number.Match(s ?? "");
			return m.Success ? float.Parse(m.Value, CultureInfo.InvariantCulture) : float.NaN;
		}
		public static float parseFloat(int i) { return i; }
	}
}

// Stand-in for an object of the native Qdraw renderer (a drawing control, a geometry/Qmodel or a
// model): it draws nothing and keeps what the wrappers set on it, for UnsafeNativeMethods to answer from.
using System;
using System.Collections.Generic;

namespace Qdraw
{
	internal sealed class NativeObject
	{
		public IntPtr Window;		// the window of a drawing control
		public int Nodes;			// nodes of the model data or pictures it holds
		public readonly Dictionary<string, string> Values = new Dictionary<string, string>();
		public readonly Dictionary<string, double> Numbers = new Dictionary<string, double>();

		public double Number(string name)
		{
			double value;
			Numbers.TryGetValue(name, out value);
			return value;
		}

		public void Reset()
		{
			Nodes = 0;
			Values.Clear();
			Numbers.Clear();
		}
	}
}

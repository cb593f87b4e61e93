// Replacement for the BitStrap library. The game imports the namespace but calls none of its
// helpers; what remains is its inspector attribute that offers a method as a button (it has no
// effect at run time).
using System;

namespace BitStrap
{
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class ButtonAttribute : Attribute {}
}

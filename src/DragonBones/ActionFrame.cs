/*
 * Pairs an integer frame start with a list of integer action entries.
 */
using System.Collections.Generic;

namespace DragonBones
{
    internal class ActionFrame
	{
		public int frameStart;

		public readonly List<int> actions = new List<int>();
	}
}

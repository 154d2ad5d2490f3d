/*
 * Multicast handler lists for zero to three arguments. Each handler is kept in a linked list for
 * call order and in a dictionary from handler to node. This lets Add skip duplicates and lets
 * Remove find the node directly instead of scanning. Call walks the list from first to last, so
 * handlers run in the order they were added.
 */
using System;
using System.Collections.Generic;

namespace TMPro
{
	public class FastAction
	{
		/// <summary>
		/// Holds call order. lookup must always hold exactly the same handlers.
		/// </summary>
		private LinkedList<Action> delegates = new LinkedList<Action>();

		private Dictionary<Action, LinkedListNode<Action>> lookup = new Dictionary<Action, LinkedListNode<Action>>();

		/// <summary>
		/// Adding an equal delegate again (same method and target) does nothing. The handler keeps
		/// its first position and runs once per Call.
		/// </summary>
		public void Add(Action rhs)
		{
			if (lookup.ContainsKey(rhs))
				return;

			lookup[rhs] = delegates.AddLast(rhs);
		}

		/// <summary>
		/// Removing a handler that is not present does nothing.
		/// </summary>
		public void Remove(Action rhs)
		{
			LinkedListNode<Action> node;
			if (lookup.TryGetValue(rhs, out node))
			{
				lookup.Remove(rhs);
				delegates.Remove(node);
			}
		}

		/// <summary>
		/// Handlers run one after another. The next node is read only after each handler returns.
		/// </summary>
		public void Call()
		{
			LinkedListNode<Action> curr = delegates.First;
			while (curr != null)
			{
				curr.Value();
				curr = curr.Next;
			}
		}
	}

	/// <summary>
	/// Same scheme as FastAction, passing one argument to every handler.
	/// </summary>
	public class FastAction<A>
	{
		private LinkedList<Action<A>> delegates = new LinkedList<Action<A>>();

		private Dictionary<Action<A>, LinkedListNode<Action<A>>> lookup = new Dictionary<Action<A>, LinkedListNode<Action<A>>>();

		public void Add(Action<A> rhs)
		{
			if (lookup.ContainsKey(rhs))
				return;

			lookup[rhs] = delegates.AddLast(rhs);
		}

		public void Remove(Action<A> rhs)
		{
			LinkedListNode<Action<A>> node;
			if (lookup.TryGetValue(rhs, out node))
			{
				lookup.Remove(rhs);
				delegates.Remove(node);
			}
		}

		public void Call(A a)
		{
			LinkedListNode<Action<A>> curr = delegates.First;
			while (curr != null)
			{
				curr.Value(a);
				curr = curr.Next;
			}
		}
	}

	/// <summary>
	/// Same scheme, passing two arguments.
	/// </summary>
	public class FastAction<A, B>
	{
		private LinkedList<Action<A, B>> delegates = new LinkedList<Action<A, B>>();

		private Dictionary<Action<A, B>, LinkedListNode<Action<A, B>>> lookup = new Dictionary<Action<A, B>, LinkedListNode<Action<A, B>>>();

		public void Add(Action<A, B> rhs)
		{
			if (lookup.ContainsKey(rhs))
				return;

			lookup[rhs] = delegates.AddLast(rhs);
		}

		public void Remove(Action<A, B> rhs)
		{
			LinkedListNode<Action<A, B>> node;
			if (lookup.TryGetValue(rhs, out node))
			{
				lookup.Remove(rhs);
				delegates.Remove(node);
			}
		}

		public void Call(A a, B b)
		{
			LinkedListNode<Action<A, B>> curr = delegates.First;
			while (curr != null)
			{
				curr.Value(a, b);
				curr = curr.Next;
			}
		}
	}

	/// <summary>
	/// Same scheme, passing three arguments.
	/// </summary>
	public class FastAction<A, B, C>
	{
		private LinkedList<Action<A, B, C>> delegates = new LinkedList<Action<A, B, C>>();

		private Dictionary<Action<A, B, C>, LinkedListNode<Action<A, B, C>>> lookup = new Dictionary<Action<A, B, C>, LinkedListNode<Action<A, B, C>>>();

		public void Add(Action<A, B, C> rhs)
		{
			if (lookup.ContainsKey(rhs))
				return;

			lookup[rhs] = delegates.AddLast(rhs);
		}

		public void Remove(Action<A, B, C> rhs)
		{
			LinkedListNode<Action<A, B, C>> node;
			if (lookup.TryGetValue(rhs, out node))
			{
				lookup.Remove(rhs);
				delegates.Remove(node);
			}
		}

		public void Call(A a, B b, C c)
		{
			LinkedListNode<Action<A, B, C>> curr = delegates.First;
			while (curr != null)
			{
				curr.Value(a, b, c);
				curr = curr.Next;
			}
		}
	}
}

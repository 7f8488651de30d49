using System;
using System.Collections;
using System.Windows.Forms;

namespace TeldaLix.FormControls
{
	/// <summary>
	/// Inherits standard TreeView control
	/// </summary>
	public class BaseTreeView : TreeView
	{
		/// <summary>
		/// Holds at most one node at a time: the next node that GetNextNode will return. An empty
		/// stack means the walk has finished.
		/// </summary>
		private Stack m_NodeStack = new Stack();

		/// <summary>
		/// Constructor
		/// </summary>
		public BaseTreeView() : base()
		{}

		/// <summary>
		/// Resets the enumeration process
		/// </summary>
		public void ResetNodeCollation()
		{
			// empty the old stack
			m_NodeStack.Clear();

			// if nodes exist
			if(this.Nodes.Count > 0)
			{
				//push new collation scheme on the stack
				m_NodeStack.Push(this.Nodes[0]);
			}
		}

		/// <summary>
		/// Gets the next node in the collation
		/// </summary>
		public TreeNode GetNextNode()
		{
			// Popping an empty stack throws. The catch below turns that into null, so null marks
			// the end of the walk. Call ResetNodeCollation first to start again.
			try
			{
				TreeNode StackItem = (TreeNode)m_NodeStack.Pop();
				TreeNode RetItem = StackItem;

				// if the Nodes collection of this the item has children
				if(StackItem.Nodes.Count > 0)
				{
					// then push the first child node of this item
					// Depth-first, pre-order: a node's first child is returned next, before any of
					// its siblings.
					m_NodeStack.Push(StackItem.Nodes[0]);
				}
				else		// no children exist so move onto the siblings of this node
				{
					// till an item is found
					while(true)
					{
						// if this is a parent node
						if(StackItem.Parent == null)
						{
							// Top-level node: the next step is its next sibling among the tree's
							// roots. After the last root, the walk ends.
							int ii = this.Nodes.IndexOf(StackItem);
							ii ++;

							// if the next item is within the range of the parents children
							if(ii < this.Nodes.Count)
							{
								// then get the next child node
								m_NodeStack.Push(this.Nodes[ii]);
								break;
							}
							else		// no more entries so clear the stack
							{
								 m_NodeStack.Clear();
							     break;
							}

						}
						else		// within a child entry
						{
							// Moves to the next sibling. If there is none, it climbs to the parent
							// and tries that parent's next sibling, repeating until a node is
							// found or the root level runs out.
							int ii = StackItem.Parent.Nodes.IndexOf(StackItem);
							ii ++;

							// if another child of this parent
							if(ii < StackItem.Parent.Nodes.Count)
							{
								m_NodeStack.Push(StackItem.Parent.Nodes[ii]);
								break;
							}

							// so get parents of this child
							StackItem = StackItem.Parent;
						}
					}
				}

				return RetItem;
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Determines whether a duplication exists or not
		/// </summary>
		public bool Duplication(TreeNodeCollection Nodes, TreeNode Node)
		{
			// Compares Text only, using exact, case-sensitive matching. Tags are ignored.
			for(int ii=0; ii<Nodes.Count; ii++)
			{
				// if duplication
				if(Nodes[ii].Text == Node.Text)
				{
					return true;
				}
			}

			// no duplication
			return false;
		}

		/// <summary>
		/// Determines whether a duplication exists or not
		/// </summary>
		public TreeNode Duplication(TreeNodeCollection Nodes, string Text)
		{
			// Returns the first node whose text matches exactly, or null if none does.
			for(int ii=0; ii<Nodes.Count; ii++)
			{
				// if duplication
				if(Nodes[ii].Text == Text)
				{
					return Nodes[ii];
				}
			}

			// no duplication
			return null;
		}

		/// <summary>
		/// Converts a collection of nodes to a string
		/// </summary>
		public string StringFromNodeCollection(TreeNodeCollection Nodes, bool Tag, Char Separator)
		{
			string RetString = "";

			// for all nodes in this collection
			for(int ii=0; ii<Nodes.Count; ii++)
			{
				// if required field is the tag
				if(Tag == true)
				{
					if(Nodes[ii].Tag != null)
					{
						try
						{
							// Every entry, including the last, is followed by '¬', so a collection
							// of n nodes produces n separators. An empty collection gives an empty
							// string. The Separator parameter is not used.
							RetString += (string)Nodes[ii].Tag + "¬";
						}
						catch
						{
							// A Tag that cannot be cast to string is written as the text "null",
							// the same as a missing Tag. Readers cannot tell the two cases apart
							// from a real tag whose value is "null".
							RetString += "null" + "¬";
						}
					}
					else
					{
						RetString += "null" + "¬";
					}
				}
				else		// the actual text of the node is the required field
				{
					RetString += Nodes[ii].Text + "¬";
				}
			}

			return RetString;
		}

		/// <summary>
		/// Converts a collection of nodes to a string
		/// </summary>
		public string[] StringArrayFromNodeCollection(TreeNodeCollection Nodes, bool Tag)
		{
			// The result has exactly one slot per node, in order, so indexes line up with the
			// collection.
			string[] RetString = new string[Nodes.Count];

			// for all nodes in this collection
			for(int ii=0; ii<Nodes.Count; ii++)
			{
				// if required field is the tag
				if(Tag == true)
				{
					if(Nodes[ii].Tag != null)
					{
						try
						{
							RetString[ii] = (string)Nodes[ii].Tag;
						}
						catch
						{
							RetString[ii] = "null";
						}
					}
					else
					{
						RetString[ii] = "null";
					}
				}
				else		// the actual text of the node is the required field
				{
					RetString[ii] = Nodes[ii].Text;
				}
			}

			return RetString;
		}
	}
}

/*
 * Tree node carrying a numeric ID, a NOTE or CATEGORY type byte and an edited flag, which
 * ResetEdited clears through the subtree.
 */
using System;
using System.Windows.Forms;

namespace DeskNotes {
	public class DeskNotesTreeNode:TreeNode
		{		
		internal static byte NOTE = 0;
		internal static byte CATEGORY = 1;
		
		protected bool edited = false;
		protected long id;
		protected byte type;
	
		public DeskNotesTreeNode(string text) : base(text)
		{
		}

		public DeskNotesTreeNode() : base()
		{
		}

		internal long ID
		{
			set { id = value; }
			get { return id; }
		}

		internal byte Type
		{
			get { return type; }
		}

		internal bool Edited
		{
			set { edited = value; }
			get { return edited; }
		}

		/// <summary>
		/// Recurses into every child, so all descendants must be DeskNotesTreeNode or the cast
		/// throws.
		/// </summary>
		internal virtual void ResetEdited() {
			edited = false;
			foreach(TreeNode n in Nodes)
				((DeskNotesTreeNode)n).ResetEdited();
		}		
	}
}

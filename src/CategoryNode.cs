using System.Windows.Forms;

namespace DeskNotes
{
	/// <summary>
	/// A category node's edited flag marks changes somewhere below it in the tree.
	/// </summary>
	public class CategoryNode : DeskNotesTreeNode
	{
		public CategoryNode()
		{
			type = DeskNotesTreeNode.CATEGORY;
		}

        public CategoryNode(string text) : base(text)
        {
            type = DeskNotesTreeNode.CATEGORY;
        }

        public CategoryNode(string text, long id) : base(text) 
        {
            this.id = id;
            type = DeskNotesTreeNode.CATEGORY;
        }

		//---------------------------------------------------------------
		//******************* Toiminnot **************************

		/// <summary>
		/// Kertoo onko kategoria avattu. Asettaminen avaa tai sulkee kategorian.
		/// </summary>
        internal bool IsExpanded
		{
			get
			{
				return base.IsExpanded;
			}
			set
			{
				if (value)
					Expand(); 
				else
					Collapse(); 
			}
		}

		/// <summary>
		/// Kategorian kuvake riippuu siitä onko kategoria expanded vai collapsed
		/// ja siitä onko puussa muutoksia sen alla.
		/// </summary>
		internal void SetImage()
		{   
			//Kategoriassa on muutoksia sen alla
			if (edited)
			{				
				// The base property is read directly. The internal IsExpanded here only hides it,
				// and its setter expands or collapses the node.
				if (base.IsExpanded)
				{
					ImageIndex = ArchiveForm.EXPANDED_CHANGED_IMAGE;
					// The selected icon follows the normal icon, so selecting a category never
					// changes how it looks.
					SelectedImageIndex = ImageIndex;
				}
				else 
				{
					ImageIndex = ArchiveForm.COLLAPSED_CHANGED_IMAGE;
					SelectedImageIndex = ImageIndex;
				}
			}
			//Kategoriassa ei ole muutoksia sen alla
			else 
			{
				if (base.IsExpanded)
				{
					ImageIndex = ArchiveForm.EXPANDED_IMAGE;
					SelectedImageIndex = ImageIndex;					
				}
				else 
				{
					ImageIndex = ArchiveForm.COLLAPSED_IMAGE;
					SelectedImageIndex = ImageIndex;					
				}
			}
		}

		internal override void ResetEdited()
		{
			edited = false;			

			// The reset reaches every descendant, because each child category repeats this loop on
			// its own nodes.
			foreach (DeskNotesTreeNode child in Nodes)
			{
				child.ResetEdited();
			}

			// Children are reset before the icon is set, so this category and every category below
			// it shows its unchanged icon once the whole subtree is cleared.
			SetImage();	
		}
	}
}

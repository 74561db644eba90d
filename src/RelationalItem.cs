namespace DraleRen.Forms {
   using System;
   using System.Drawing;
   using System.Windows.Forms;

   /// <summary>
   /// Represets item in a RelationalControll
   /// </summary>
   public partial class RelationalItem {
      private Object tag;
      private string text, tooltiptext;
      private Icon icon;
      private Size size;
      private Point location;
      /// <summary>
      /// Items start visible with every expansion flag off; showControl is left at its default of
      /// false.
      /// </summary>
      private Boolean visible = true, expandChild = false, expandSibling = false, expandParent = false, showControl;
      private Control childControl;
      private RelationalItem parent;
      private RelationalItemCollection siblings, children;

      /// <summary>
      /// Constructor
      /// </summary>
      public RelationalItem() {
         // The parameterless constructor gives the item the text "RelationalItem" and an empty
         // tool tip rather than null.
         this.Construct("RelationalItem", string.Empty, null);
      }
      
      /// <summary>
      /// Constructor
      /// </summary>
      /// <param name="Text">Text</param>
      public RelationalItem(String Text) {
         this.Construct(Text, string.Empty, null);
      }

      /// <summary>
      /// Constructor
      /// </summary>
      /// <param name="Text">Text</param>
      /// <param name="ToolTipText">Tool Tip Text</param>
      public RelationalItem(String Text, String ToolTipText) {
         this.Construct(Text, ToolTipText, null);
      }

      /// <summary>
      /// Constructor
      /// </summary>
      /// <param name="Text">Text</param>
      /// <param name="ToolTipText">Tool Tip Text</param>
      /// <param name="Icon">Icon</param>
      public RelationalItem(String Text, String ToolTipText, Icon Icon) {
         this.Construct(Text, ToolTipText, Icon);
      }
      
      private void Construct(String Text, String ToolTipText, Icon Icon) {
         text = Text;
         tooltiptext = ToolTipText;
         icon = Icon;
         siblings = new RelationalItemCollection();
         children = new RelationalItemCollection();
         // An item added to Children gets this item as its parent.
         children.ItemAdded += new ItemUpdateEventHandler(OnItemAdded);
      }

      private void OnItemAdded(ItemUpdateEventArgs e) {
         // The item leaves a previous parent's list; the field is written rather than the Parent
         // property, so Children.Add is not called again.
         if (e.item.parent != null && e.item.parent != this)
            e.item.parent.Children.Remove(e.item);
         e.item.parent = this;
      }

      /// <summary>
      /// Obtains or updates an object that describes the RelationalItem
      /// </summary>
      public Object Tag {
         get => tag;
         set => tag = value;
      }

      /// <summary>
      /// Obtains or updates the text associated with this RelationalItem
      /// </summary>
      public String Text {
         get => text;
         set => text = value;
      }
      
      /// <summary>
      /// Gets or sets the tool tip text
      /// </summary>
      public String ToolTipText {
         get => tooltiptext;
         set => tooltiptext = value;
      }

      /// <summary>
      /// Gets or sets the icon associated with this RelationalItem
      /// </summary>
      public Icon Icon {
         get => icon;
         set => icon = value;
      }

      /// <summary>
      /// Gets or sets the size of the relational item
      /// </summary>
      public Size Size {
         get => size;
         set => size = value;
      }

      /// <summary>
      /// Gets or sets the location of the relational item
      /// </summary>
      public Point Location {
         get => location;
         set => location = value;
      }

      /// <summary>
      /// Gets or sets whether the relational item is visible
      /// </summary>
      public Boolean Visible {
         get => visible;
         set => visible = value;
      }
      
      /// <summary>
      /// Gets or sets whether the relational item expands its child branch or not
      /// </summary>
      public Boolean ExpandChild {
         get => expandChild;
         set => expandChild = value;
      }
      
      /// <summary>
      /// Gets or sets whether the relational item expands its parents siblings branch or not
      /// </summary>
      public Boolean ExpandSibling {
         get => expandSibling;
         set => expandSibling = value;
      }
      
      /// <summary>
      /// Gets or sets whether the relational item expands its parent branch or not
      /// </summary>
      public Boolean ExpandParent {
         get => expandParent;
         set => expandParent = value;
      }

      /// <summary>
      /// Gets or sets whether to show the control or not
      /// </summary>
      public Boolean ShowControl {
         get => showControl;
         set => showControl = value;
      }

      /// <summary>
      /// Gets or sets the control associated with this relational item
      /// </summary>
      public Control ChildControl {
         get => childControl;
         set => childControl = value;
      }

      /// <summary>
      /// Gets or sets the parent of the relational item
      /// </summary>
      public RelationalItem Parent {
         get => parent;
         set {
            // Detach from the old parent first, while the field still refers to it; once it is
            // reassigned below, the old parent's Children list can no longer be reached. Any
            // parent involved must have a non-null Children collection, or this throws.
            if (parent != null)
               parent.Children.Remove(this);
            parent = value;
            // A null value only detaches the item and adds it nowhere.
            if (parent != null)
               parent.Children.Add(this);
         }
      }

      /// <summary>
      /// Gets or sets the siblings of the relational item
      /// </summary>
      public RelationalItemCollection Siblings {
         get => siblings;
         // Assigning this only swaps the reference and does not change the siblings' own Siblings
         // or Parent.
         set => siblings = value;
      }

      /// <summary>
      /// Gets or sets the children of the relational item
      /// </summary>
      public RelationalItemCollection Children {
         get => children;
         // Replacing the collection does not change the Parent of items in either the old or the
         // new collection.
         set => children = value;
      }
   }
}

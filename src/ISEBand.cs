using System.Windows.Forms;
using System.Drawing;

namespace DraleRen.Forms;

/// <summary>Provides a way to create a dropdown band for use with the CommandBar control.</summary>
public interface ISEBand {
   /// <summary>Displays a dropdown band.</summary>
   /// <param name="control">Control.</param>
   /// <param name="point">Point.</param>
   /// <remarks>This method gets called by the CommandBar when a dropdown is to be shown.</remarks>
   void Show(Control control, Point point);
}

using System.Drawing;
using Xunit;

namespace DraleRen.Forms.Tests
{
	public class DiagramMapperTests
	{
		// 600x400: diagram (0,0) is at (300,200); after AutoArrange the root is at (0,-124), its two
		// children at (-72,-24) and (72,-24) and the leaf at (72,76).
		static DiagramMapper Map(out DiagramNode root)
		{
			DiagramMapper map = new DiagramMapper { Size = new Size(600, 400) };
			root = new DiagramNode("Root", "The root");
			root.AddChild(new DiagramNode("Left"));
			root.AddChild(new DiagramNode("Right"));
			root[1].AddChild(new DiagramNode("Leaf"));
			map.AddRoot(root);
			map.AutoArrange(true);
			return map;
		}

		[Fact]
		public void AutoArrangePlacesChildrenBelowOrBesideAndTheSurfaceIsAGradient()
		{
			DiagramMapper map = Map(out DiagramNode root);
			Assert.Equal(new Point(0, -124), root.Position);
			Assert.Equal(new Point(-72, -24), root[0].Position);
			Assert.Equal(new Point(72, -24), root[1].Position);
			Assert.Equal(new Point(72, 76), root[1][0].Position);

			map.Vertical = true;
			map.AutoArrange(false);
			Assert.True(root[0].Position.X > root.Position.X);
			Assert.True(root[0].Position.Y < root[1].Position.Y);

			map.CollapseAll();
			Assert.False(root.IsExpanded || root[1].IsExpanded);
			map.ExpandAll();
			Assert.True(root.IsExpanded && root[1].IsExpanded);

			Bitmap bmp = Ui.Paint(map);
			Color light = bmp.GetPixel(3, 3), dark = bmp.GetPixel(570, 370);
			Assert.True(light.GetBrightness() > dark.GetBrightness());
		}

		[Fact]
		public void ClicksRaiseNodeClickAndToggleUnlessCancelledAndDragsPan()
		{
			DiagramMapper map = Map(out DiagramNode root);
			DiagramNode clicked = null;
			bool cancel = false;
			map.NodeClick += (s, e) => { clicked = e.node; e.cancel = cancel; };

			Ui.Paint(map);
			Ui.Click(map, 372, 176);
			Assert.Same(root[1], clicked);
			Assert.False(root[1].IsExpanded);

			Ui.Click(map, 300, 76);
			Assert.Same(root, clicked);
			Assert.False(root.IsExpanded);
			cancel = true;
			Ui.Click(map, 300, 76);
			Assert.False(root.IsExpanded);
			cancel = false;

			// a drag on empty space moves the view with the mouse
			clicked = null;
			Ui.Drag(map, new Point(50, 350), new Point(60, 355), new Point(80, 370));
			Assert.Null(clicked);
			Ui.Paint(map);
			Ui.Click(map, 330, 96);
			Assert.Same(root, clicked);
			Assert.True(root.IsExpanded);

			map.CenterOnNode(root);
			Ui.Paint(map);
			Ui.Click(map, 300, 200);
			Assert.False(root.IsExpanded);
		}
	}
}

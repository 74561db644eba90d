/*
 * Checks DiagramMapper layout, input and drawing against screen points worked out from node
 * positions. With no pan or zoom, a node at (x, y) is drawn centred on (x + 300, y + 200). The
 * tests cover AutoArrange in both orientations, expanding and collapsing through clicks and
 * events, cancelling NodeClick, panning by drag, zooming by wheel and CenterOnNode.
 */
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
			// Vertical puts the children to the right of the root, one above the other.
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
			// Right sits at (72,-24), so it is drawn at (372,176); it has a child, so the click
			// collapses it.
			Ui.Click(map, 372, 176);
			Assert.Same(root[1], clicked);
			Assert.False(root[1].IsExpanded);

			Ui.Click(map, 300, 76);
			Assert.Same(root, clicked);
			Assert.False(root.IsExpanded);
			cancel = true;
			// With e.cancel set, the click still raises NodeClick but leaves the root collapsed.
			Ui.Click(map, 300, 76);
			Assert.False(root.IsExpanded);
			cancel = false;

			// a drag on empty space moves the view with the mouse
			clicked = null;
			Ui.Drag(map, new Point(50, 350), new Point(60, 355), new Point(80, 370));
			Assert.Null(clicked);
			Ui.Paint(map);
			// The drag moved the view by (30,20), so the root, drawn at (300,76) before, is now at
			// (330,96).
			Ui.Click(map, 330, 96);
			Assert.Same(root, clicked);
			Assert.True(root.IsExpanded);

			map.CenterOnNode(root);
			Ui.Paint(map);
			Ui.Click(map, 300, 200);
			Assert.False(root.IsExpanded);
		}

		static DiagramNode Tree(string name)
		{
			DiagramNode root = new DiagramNode(name, name + " root");
			for (int i = 0; i < 3; i++)
			{
				DiagramNode child = new DiagramNode(name + i);
				child.AddChild(new DiagramNode(name + i + "a"));
				child.AddChild(new DiagramNode(name + i + "b"));
				root.AddChild(child);
			}
			return root;
		}

		[Fact]
		public void OneArrangeCentresEachTreeAndRootsStandApartAlongTheLevels()
		{
			DiagramMapper map = new DiagramMapper { Size = new Size(600, 400) };
			DiagramNode p = Tree("P"), q = Tree("Q");
			map.AddRoot(p);
			map.AddRoot(q);
			map.AutoArrange(true);
			// Each child has two leaves, so the three subtrees stand 288 apart, twice the 144
			// between Left and Right in Map, with the middle one at 0.
			Assert.Equal(new[] { -288, 0, 288 }, new[] { p[0].Position.X, p[1].Position.X, p[2].Position.X });
			// q is placed below p's leaves, not beside p.
			Assert.True(q.Position.Y > p[0][0].Position.Y + 24);

			map.Vertical = true;
			map.AutoArrange(false);
			Assert.True(q.Position.X > p[0][0].Position.X + 120);
		}

		[Fact]
		public void ZoomedRootsAreHitAndCentredWhereDrawnAndUpArrowsShow()
		{
			DiagramMapper map = Map(out DiagramNode root);
			DiagramNode clicked = null;
			map.NodeClick += (s, e) => clicked = e.node;
			for (int i = 0; i < 3; i++)
				Ui.Wheel(map, 300, 200, 120);
			// zoom 1.331: the root's centre (0,-124) is drawn at (300 * 1.331, 76 * 1.331)
			Ui.Paint(map);
			// Zoom scales from the control's top-left corner, not from the mouse at (300,200): 300
			// × 1.331 = 399.3 and 76 × 1.331 ≈ 101.2, where 1.331 is 1.1 cubed for three notches.
			Ui.Click(map, 399, 101);
			Assert.Same(root, clicked);

			clicked = null;
			map.CenterOnNode(root);
			Ui.Paint(map);
			Ui.Click(map, 300, 200);
			Assert.Same(root, clicked);

			// an Up link's arrow stands below the parent's +/- box: the root's bottom edge is at y 150
			map = new DiagramMapper { Size = new Size(600, 400) };
			root = new DiagramNode("R");
			root.AddChild(new DiagramNode("C") { LinkDirection = DiagramLinkDirection.Up, LinkColor = Color.Red });
			map.AddRoot(root);
			map.AutoArrange(true);
			// This pixel is two right of and eight below the root's bottom centre at (300,150),
			// where the red link's arrow is drawn.
			Color arrow = Ui.Paint(map).GetPixel(302, 158);
			Assert.True(arrow.R - arrow.G > 60);
		}

		[Fact]
		public void ExpandAndCollapseAreRaisedAndALaterSecondChildGetsItsOwnColumn()
		{
			DiagramMapper map = new DiagramMapper { Size = new Size(600, 400), Vertical = true };
			DiagramNode root = new DiagramNode("R"), one = new DiagramNode("One");
			one.AddChild(new DiagramNode("Leaf"));
			root.AddChild(one);
			map.AddRoot(root);
			map.AutoArrange(true);
			int raised = 0;
			root.Expanded += (s, e) => raised++;
			root.Collapsed += (s, e) => raised += 10;
			root.Collapse();
			root.Expand();
			// Collapse raises Collapsed once (10) and Expand raises Expanded once (1).
			Assert.Equal(11, raised);

			root.AddChild(new DiagramNode("Two"));
			map.AutoArrange(false);
			// The root's y is the mean of its two children's, so it stands centred between them.
			Assert.Equal(2 * root.Position.Y, root[0].Position.Y + root[1].Position.Y);

			// a node far outside the vertical layout's scroll range can still be centred
			root[1].Position = new Point(0, 9000);
			// 9000 lies far outside the layout, yet CenterOnNode still brings the node to
			// (300,200), where the click finds it.
			map.CenterOnNode(root[1]);
			DiagramNode clicked = null;
			map.NodeClick += (s, e) => clicked = e.node;
			Ui.Paint(map);
			Ui.Click(map, 300, 200);
			Assert.Same(root[1], clicked);
		}
	}
}

using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace DraleRen.Forms.Tests
{
	public class FlowChartTests
	{
		// 600x400: world (0,0) is at the client centre (300,200) until zoomed or scrolled.
		static FlowChart Chart(params FlowChartNode[] nodes)
		{
			FlowChart chart = new FlowChart { Size = new Size(600, 400) };
			chart.Nodes.AddRange(nodes);
			return chart;
		}

		static FlowChartNode Node(string text, float x, float y, Color color)
		{
			return new FlowChartNode(text, new SizeF(160, 90), new PointF(x, y)) { BackColor = color, Gradient = false };
		}

		/// <summary>The middle of a connection's box on screen at zoom 1, from the touch point the last paint set.</summary>
		static Point Box(FlowChartNodeConnection conn)
		{
			int dx = conn.Side == FlowChartNodeSide.Left ? 5 : conn.Side == FlowChartNodeSide.Right ? -5 : 0;
			int dy = conn.Side == FlowChartNodeSide.Top ? 10 : conn.Side == FlowChartNodeSide.Bottom ? -10 : 0;
			return new Point((int)conn.TouchPoint.X + 300 + dx, (int)conn.TouchPoint.Y + 200 + dy);
		}

		[Fact]
		public void EntriesExpandByTheirBoxAndTheViewZoomsAndPans()
		{
			FlowChartNode node = Node("Work", -100, -100, Color.SteelBlue);
			FlowChartNodeEntry entry = new FlowChartNodeEntry("Step", "Does it.", Color.Black);
			node.Entries.Add(entry);
			FlowChart chart = Chart(node);

			// the box sits left of the entry's text, below the title
			for (int y = 130; y < 160 && !entry.Expanded; y++)
			{
				Ui.Paint(chart);
				Ui.Click(chart, 225, y);
			}
			Assert.True(entry.Expanded);

			Ui.Wheel(chart, 300, 200, 120);
			Assert.Equal(1.1f, chart.Zoom, 3);
			Ui.Wheel(chart, 300, 200, -120);
			Assert.Equal(0.99f, chart.Zoom, 3);

			Ui.Key(chart, Keys.Space);
			Ui.Drag(chart, new Point(20, 20), new Point(30, 25), new Point(60, 50));
			Ui.KeyUp(chart, Keys.Space);
			// the first move with the button down is the anchor
			Assert.Equal(30f, chart.HorizontalScroll, 3);
			Assert.Equal(25f, chart.VerticalScroll, 3);
			chart.ScrollBy(-30, -25);
			Assert.Equal(0f, chart.HorizontalScroll, 3);
		}

		[Fact]
		public void ClickSelectsAndBringsToFrontDragMovesAndRemovalKeepsTheRest()
		{
			FlowChartNode a = Node("A", -200, -100, Color.Red), b = Node("B", -100, -60, Color.Blue), c = Node("C", 100, 50, Color.Green);
			FlowChart chart = Chart(a, b, c);

			// B overlaps A's lower right; a click on A brings A to the front
			Ui.Paint(chart);
			Ui.Click(chart, 120, 120);
			Assert.Same(a, chart.SelectedNode);
			Assert.True(Ui.Same(Color.Red, Ui.Paint(chart).GetPixel(250, 180)));
			Ui.Click(chart, 330, 230);
			Assert.Same(b, chart.SelectedNode);
			Assert.True(Ui.Same(Color.Blue, Ui.Paint(chart).GetPixel(250, 180)));

			Ui.Drag(chart, new Point(450, 320), new Point(460, 330), new Point(480, 340));
			Assert.Equal(new PointF(120, 60), c.NodeLocation);

			chart.Nodes.Remove(a);
			Ui.Paint(chart);
			Ui.Click(chart, 450, 340);
			Assert.Same(c, chart.SelectedNode);
			Ui.Click(chart, 5, 5);
			Assert.Null(chart.SelectedNode);
		}

		[Fact]
		public void DraggingFromOneConnectionToAnotherLinksThem()
		{
			FlowChartNode a = Node("A", -250, -150, Color.SteelBlue), b = Node("B", 50, 0, Color.SteelBlue);
			FlowChartNodeConnection outConn = new FlowChartNodeConnection("out", Color.Black, FlowChartNodeSide.Bottom);
			FlowChartNodeConnection inConn = new FlowChartNodeConnection("in", Color.Black, FlowChartNodeSide.Top);
			a.Connections.Add(outConn);
			b.Connections.Add(inConn);
			FlowChart chart = Chart(a, b);
			Ui.Paint(chart);

			// released over empty space: no link
			Ui.Drag(chart, Box(outConn), Box(inConn), new Point(550, 30));
			Assert.Empty(outConn.Links);

			Ui.Drag(chart, Box(outConn), new Point(300, 200), Box(inConn));
			FlowChartConnectionLink link = (FlowChartConnectionLink)Assert.Single(outConn.Links);
			Assert.Same(inConn, link.DestinationConnection);
			Assert.True(link.Visible);

			// until its node is painted, a connection touches the middle of its side of the outline
			FlowChartNodeConnection right = new FlowChartNodeConnection(FlowChartNodeSide.Right);
			b.Connections.Add(right);
			Assert.Equal(new PointF(225, 52.5f), right.TouchPoint);
		}

		[Fact]
		public void SideConnectionsAreLaidOutDownTheirBarsFollowTheNodeAndLink()
		{
			FlowChartNode a = Node("A", -250, -150, Color.SteelBlue), b = Node("B", 50, 0, Color.SteelBlue);
			FlowChartNodeConnection right = new FlowChartNodeConnection("r", Color.Black, FlowChartNodeSide.Right);
			FlowChartNodeConnection left = new FlowChartNodeConnection("l", Color.Black, FlowChartNodeSide.Left);
			a.Connections.Add(right);
			b.Connections.Add(left);
			FlowChart chart = Chart(a, b);
			Ui.Paint(chart);
			// on the drawn outline (15 past NodeSize on the right), half way down the bar
			Assert.Equal(-75f, right.TouchPoint.X);
			Assert.Equal(50f, left.TouchPoint.X);
			Assert.InRange(left.TouchPoint.Y, 40f, 65f);

			Ui.Drag(chart, Box(right), new Point(300, 200), Box(left));
			Assert.Same(left, ((FlowChartConnectionLink)Assert.Single(right.Links)).DestinationConnection);

			b.NodeLocation = new PointF(100, 20);
			Ui.Paint(chart);
			Assert.Equal(100f, left.TouchPoint.X);
			// the left bar is the mirror of the right one: filled along the node's left edge
			Assert.False(Ui.Same(Color.SteelBlue, Ui.Paint(chart).GetPixel(403, 200 + (int)left.TouchPoint.Y)));
		}

		[Fact]
		public void TheFrontNodeTakesClicksZoomedDragsFollowTheCursorAndRemovalKeepsTheChart()
		{
			FlowChartNode back = Node("Back", -100, -60, Color.Blue), front = Node("Front", -50, -30, Color.Red);
			FlowChart chart = Chart(back, front);
			Ui.Paint(chart);
			Ui.Click(chart, 300, 200);
			Assert.Same(front, chart.SelectedNode);

			// at zoom 2 a drag of (20,10) on screen moves the node (10,5)
			chart.Zoom = 2;
			Ui.Paint(chart);
			Ui.Drag(chart, new Point(300, 200), new Point(302, 202), new Point(322, 212));
			Assert.Equal(new PointF(-40, -25), front.NodeLocation);

			// the title is drawn wherever the node sits: dark pixels where its last letters go
			chart.Zoom = 1;
			FlowChartNode far = new FlowChartNode("Work", Color.Black, Color.White, Color.Black) { NodeSize = new SizeF(160, 90), NodeLocation = new PointF(0, 100), Gradient = false };
			chart.Nodes.Add(far);
			Bitmap bmp = Ui.Paint(chart);
			bool text = false;
			for (int x = 336; x < 352; x++)
				for (int y = 320; y < 340; y++)
					text |= bmp.GetPixel(x, y).GetBrightness() < 0.4f;
			Assert.True(text);

			// a node that is not in the chart changes nothing; the selected node removed is no longer selected
			Record.Exception(() => chart.Nodes.Remove(new FlowChartNode("Stranger")));
			Ui.Paint(chart);
			chart.Nodes.Remove(front);
			Assert.Null(chart.SelectedNode);
			Ui.Paint(chart);
			Ui.Click(chart, 300, 200);
			Assert.Same(back, chart.SelectedNode);
		}
	}
}

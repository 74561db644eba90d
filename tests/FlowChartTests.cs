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

		/// <summary>The middle of a connection's box on screen, from the touch point the last paint set.</summary>
		static Point Box(FlowChartNodeConnection conn)
		{
			int dy = conn.Side == FlowChartNodeSide.Top ? 10 : -10;
			return new Point((int)conn.TouchPoint.X + 300, (int)conn.TouchPoint.Y + 200 + dy);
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
			Assert.Equal(30f, chart.HorizontalScroll);
			Assert.Equal(25f, chart.VerticalScroll);
			chart.ScrollBy(-30, -25);
			Assert.Equal(0f, chart.HorizontalScroll);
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
			Assert.Same(inConn, ((FlowChartConnectionLink)Assert.Single(outConn.Links)).DestinationConnection);
			Ui.Paint(chart);

			// a connection added on a side touches the middle of that side of the drawn outline
			FlowChartNodeConnection right = new FlowChartNodeConnection(FlowChartNodeSide.Right);
			b.Connections.Add(right);
			Assert.Equal(new PointF(225, 52.5f), right.TouchPoint);
		}
	}
}

namespace DraleRen.Forms;

/// <summary>The side of a node.</summary>
public enum FlowChartNodeSide {
   /// <summary>Top.</summary>
   Top,
   /// <summary>Bottom.</summary>
   Bottom,
   /// <summary>Left.</summary>
   Left,
   /// <summary>Right.</summary>
   Right
}

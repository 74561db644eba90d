namespace DraleRen.Forms;

/// <summary>Text format for <c>ImageListBox</c>.</summary>
public enum TextFormat {
   /// <summary>Normal/generic.</summary>
   Generic,
   /// <summary>Number.</summary>
   Number,
   /// <summary>Currency.</summary>
   Currency,
   /// <summary>Long date format.</summary>
   LongDate,
   /// <summary>Short date format.</summary>
   ShortDate,
   /// <summary>Time.</summary>
   Time,
   /// <summary>Full time stamp.</summary>
   FullTimeStamp,
   /// <summary>Two decimal places.</summary>
   Decimal2,
   /// <summary>Six decimal places.</summary>
   Decimal6,
   /// <summary>As close to infinite a decimal point as possible, for small numbers.</summary>
   DecimalMax
}

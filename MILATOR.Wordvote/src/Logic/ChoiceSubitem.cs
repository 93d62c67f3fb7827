/*
 * Models one answer choice: its label is kept in the inherited Content, and its mark value is kept
 * in a single int property.
 */
namespace MILATOR.Wordvote.Logic
{
  public class ChoiceSubitem : Subitem
  {
    public override string XmlType { get { return Wordvote.Properties.Xml.ChoiceType; } }

    /// <summary>
    /// Holds the mark value, with a default of 0.
    /// </summary>
    private Property marksProperty = new Property(Wordvote.Properties.Xml.MarksProperty, typeof(int), 0);

    public ChoiceSubitem()
    {
      // Both constructors register marksProperty as the only property.
      Properties = new Property[]{marksProperty};
    }

    public ChoiceSubitem(string label, int marks)
    {
      Properties = new Property[] { marksProperty };
      Label = label;
      Marks = marks;
    }

    public int Marks
    {
      get { return (int)marksProperty.Value; }
      set { marksProperty.Value = value; }
    }

    public string Label
    {
      // The label is kept in Content, which is also what ToString returns.
      get { return Content; }
      set {Content = value; }
    }

    ///
    /// Not XML method
    /// 

    public override string ToString()
    {
      return Content;
    }
  }
}

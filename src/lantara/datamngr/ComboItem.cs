/*
 * Pairs a display string with any value object; Text and Name read and write the same string,
 * which ToString also returns.
 */
namespace lantara.datamngr
{
  public class ComboItem
  {
    string name;
    object value;

    public ComboItem( string _name, object _value )
    {
      name  = _name;
      value = _value;
    }

    public string Text{get{ return name;} set{ name = value;}}
    public string Name{get{ return name;} set{ name = value;}}
    public object Value{get{ return value;} set{ this.value = value;}}

    override public string ToString()
    {
      return name;
    }
  }
}

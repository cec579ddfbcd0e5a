using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using lantara.datamngr;
using Xunit;

public class PropertyBagTests
{
    class PickEditor : UITypeEditor { }

    [Fact]
    public void PropertiesAreTheSpecsAndReadAndWriteThroughTheEvents()
    {
        var stored = new Dictionary<string, object> { { "Layer", "0" }, { "Handle", "1A" }, { "Kind", "door" } };
        var bag = new PropertyBag();
        bag.Properties.Add(new PropertySpec("Layer", typeof(string), "DWG", "layer name", "0"));
        var handle = new PropertySpec("Handle", typeof(string), "", "", "1A");
        handle.ReadOnly = true;
        bag.Properties.Add(handle);
        bag.Properties.Add(new PropertySpec("Kind", typeof(string), "", "", "door", typeof(PickEditor), typeof(PickEditor)));
        bag.GetValue += (s, e) => e.Value = stored[e.Property.Name];
        bag.SetValue += (s, e) => stored[e.Property.Name] = e.Value;

        // What a PropertyGrid sees when the bag is its SelectedObject.
        PropertyDescriptorCollection props = TypeDescriptor.GetProperties(bag);
        Assert.Equal(new[] { "Layer", "Handle", "Kind" }, new[] { props[0].Name, props[1].Name, props[2].Name });
        Assert.Equal("DWG", props["Layer"].Category);
        Assert.Equal("layer name", props["Layer"].Description);
        Assert.True(props["Handle"].IsReadOnly);
        Assert.False(props["Layer"].IsReadOnly);
        Assert.IsType<PickEditor>(props["Kind"].GetEditor(typeof(UITypeEditor)));

        props["Layer"].SetValue(bag, "WALLS");
        Assert.Equal("WALLS", stored["Layer"]);
        stored["Kind"] = "window";
        Assert.Equal("window", props["Kind"].GetValue(bag));
        Assert.True(props["Kind"].ShouldSerializeValue(bag));     // differs from its default: shown bold
        Assert.False(props["Handle"].ShouldSerializeValue(bag));
    }
}

// Stand-in for Revit's API (RevitAPI.dll), which is not served: Autodesk.Revit.DB with only the
// members the add-in calls, doing plainly what they name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Autodesk.Revit.DB;

public class ElementId
{
}

public class Element
{
    public ElementId Id { get; } = new();

    public string Name { get; set; }

    public Document Document { get; internal set; }
}

public class FamilySymbol : Element
{
    public bool IsActive { get; private set; }

    public void Activate() => IsActive = true;
}

public class Family : Element
{
    internal ISet<ElementId> SymbolIds { get; } = new HashSet<ElementId>();

    public ISet<ElementId> GetFamilySymbolIds() => new HashSet<ElementId>(SymbolIds);
}

public class View
{
}

public class ViewPlan : View
{
}

public class ElementSet
{
}

public class Document
{
    private readonly Dictionary<ElementId, Element> _elements = new();

    public Document(string pathName) => PathName = pathName;

    public string PathName { get; }

    /// <summary>
    /// A document opens in a plan view.
    /// </summary>
    public View ActiveView { get; set; } = new ViewPlan();

    internal IEnumerable<Element> Elements => _elements.Values;

    /// <summary>
    /// Loads the file as a family named after it, with one type, not yet active. A family of that
    /// name that is already loaded is not loaded again: false, and no family.
    /// </summary>
    public bool LoadFamily(string filename, out Family family)
    {
        family = null;
        var name = Path.GetFileNameWithoutExtension(filename);
        if (Elements.OfType<Family>().Any(f => f.Name == name)) return false;
        family = Add(new Family { Name = name });
        family.SymbolIds.Add(Add(new FamilySymbol()).Id);
        return true;
    }

    public Element GetElement(ElementId id) => _elements.TryGetValue(id, out var element) ? element : null;

    public void Regenerate()
    {
    }

    private T Add<T>(T element) where T : Element
    {
        element.Document = this;
        _elements[element.Id] = element;
        return element;
    }
}

public class FilteredElementCollector : IEnumerable<Element>
{
    private IEnumerable<Element> _elements;

    public FilteredElementCollector(Document document) => _elements = document.Elements;

    public FilteredElementCollector OfClass(Type type)
    {
        _elements = _elements.Where(e => e.GetType() == type);
        return this;
    }

    public IEnumerator<Element> GetEnumerator() => _elements.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}

public class Transaction : IDisposable
{
    public Transaction(Document document)
    {
    }

    public void Start(string name)
    {
    }

    public void Commit()
    {
    }

    public void Dispose()
    {
    }
}

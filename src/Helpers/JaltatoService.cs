namespace Jaltato.Browser.Helpers;

/// <summary>
/// Hands a value to the page as a JS object, such as the Revit version.
/// </summary>
public class JaltatoService<T>
{
    public JaltatoService(T value)
    {
        Value = value;
    }

    public T Value { get; }
}

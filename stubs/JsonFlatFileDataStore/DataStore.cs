// Replacement for JsonFlatFileDataStore, which is not served: one JSON file holding an object with
// an array per collection, read and written with Newtonsoft.Json.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace JsonFlatFileDataStore;

public class DataStore
{
    private readonly string _path;
    private JObject _data;

    public DataStore(string path)
    {
        _path = path;
        Reload();
    }

    /// <summary>
    /// Reads the file again, taking in what other stores wrote.
    /// </summary>
    public void Reload() => _data = JObject.Parse(File.ReadAllText(_path));

    /// <summary>
    /// The collection is named after the type, in lower case.
    /// </summary>
    public IDocumentCollection<T> GetCollection<T>() => new DocumentCollection<T>(this, typeof(T).Name.ToLowerInvariant());

    internal JArray Items(string name)
    {
        if (_data[name] is not JArray items) _data[name] = items = new JArray();
        return items;
    }

    internal void Save() => File.WriteAllText(_path, _data.ToString());
}

public interface IDocumentCollection<T>
{
    IEnumerable<T> AsQueryable();

    Task<bool> InsertOneAsync(T item);

    bool DeleteOne(T item);
}

internal class DocumentCollection<T> : IDocumentCollection<T>
{
    private readonly DataStore _store;
    private readonly string _name;

    public DocumentCollection(DataStore store, string name)
    {
        _store = store;
        _name = name;
    }

    public IEnumerable<T> AsQueryable() => _store.Items(_name).ToObject<List<T>>();

    public Task<bool> InsertOneAsync(T item)
    {
        _store.Items(_name).Add(JObject.FromObject(item));
        _store.Save();
        return Task.FromResult(true);
    }

    /// <summary>
    /// Removes the first record with the same values as the item.
    /// </summary>
    public bool DeleteOne(T item)
    {
        var record = JObject.FromObject(item);
        var stored = _store.Items(_name).FirstOrDefault(r => JToken.DeepEquals(r, record));
        if (stored == null) return false;
        stored.Remove();
        _store.Save();
        return true;
    }
}

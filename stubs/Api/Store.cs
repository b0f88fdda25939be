// Stand-in for the app's GraphQL backend: the in-memory store (catalogue seeded from data.json, customers, tokens, clock, log).
using System.Security.Cryptography;
using System.Text.Json;
using Microsoft.Extensions.Logging;

namespace SOLNERIO.Api;

public record Parent(int Id, string Name, double Score);
public record Brand(int Id, string Name, int Parent, double Score);
public record Category(int Id, string Name, int Level, int Parent);
public record Keyword(int Id, string Name, int Category);
public record Product(string Upc, string Name, int Brand, int Category, int Keyword, double Score, double Price);
public record Shop(int BannerId, string Name);
public record ValuesPack(int Id, string Name);
public record Catalog(List<Parent> Parents, List<Brand> Brands, List<Category> Categories, List<Keyword> Keywords,
    List<Product> Products, List<Shop> Stores, List<ValuesPack> ValuesPacks);
// One searchable thing (Parent, Brand, Category or Keyword) as the search, detail and suggestion answers list it.
public record Entity(string Type, int Id, string Name, double Score, int ParentId, string ParentName, int CategoryId, string CategoryName, int Count);

public class Customer
{
    public int Id;
    public string Email, EncMobile, EncDevice, Os, Zip, Gender, BirthYear, StoreType = "UseAllStore", BannerId, ProductId;
    public bool Profile, TrialUsed;
    public DateTime? SubStart, SubEnd;
    public List<int> ValuePacks = [], Stores = [];
    public List<Pref> Prefs = [];
    public List<ShopList> Lists = [];
    public List<Scan> Scans = [];
}
public class Pref { public int Id, ParentId, Type; }
public class ShopList { public int Id; public string Name, Note = ""; public List<ListItem> Items = []; }
public class ListItem { public int Id, Mark; public string Brand, Parent, Keyword, Category, Upc; public double Score; }
public record Scan(string Term, string Os, string Ip, int Type, DateTime Date);
public record Pending(string Code, string Mobile, string Device);
public record TokenRec(string Email, DateTime Expires);
public record ApiEvent(string Kind, string Email, IReadOnlyDictionary<string, object> Args);

public class ApiStore
{
    public readonly Catalog Data;
    public readonly List<Entity> Entities;
    public readonly Dictionary<string, Customer> Customers = new(StringComparer.OrdinalIgnoreCase);
    public readonly Dictionary<string, Pending> Codes = new(StringComparer.OrdinalIgnoreCase);
    public readonly Dictionary<string, TokenRec> Tokens = [];
    public readonly List<string> Log = [];
    public readonly List<ApiEvent> Events = [];
    public TimeSpan ClockOffset, TokenTtl;
    readonly ILogger logger;
    int nextId = 1;

    public ApiStore(string dataFile, TimeSpan tokenTtl, ILogger logger = null)
    {
        TokenTtl = tokenTtl;
        this.logger = logger;
        Data = JsonSerializer.Deserialize<Catalog>(File.ReadAllText(dataFile),
            new JsonSerializerOptions { PropertyNamingPolicy = JsonNamingPolicy.SnakeCaseLower });
        Entities = [
            .. Data.Parents.Select(p => new Entity("Parent", p.Id, p.Name, p.Score, p.Id, p.Name, 0, "", Related("Parent", p.Id).Count())),
            .. Data.Brands.Select(b => new Entity("Brand", b.Id, b.Name, b.Score, b.Parent, ParentById(b.Parent).Name, 0, "", Related("Brand", b.Id).Count())),
            .. Data.Categories.Select(c => new Entity("Category", c.Id, c.Name, Average(Related("Category", c.Id)), 0, "", c.Id, c.Name, Related("Category", c.Id).Count())),
            .. Data.Keywords.Select(k => new Entity("Keyword", k.Id, k.Name, Average(Related("Keyword", k.Id)), 0, "", k.Category, Cat(k.Category).Name, Related("Keyword", k.Id).Count())),
        ];
    }

    public DateTime Now => DateTime.UtcNow + ClockOffset;
    public int NextId() => nextId++;

    public void Write(string line)
    {
        lock (Log) Log.Add(line);
        logger?.LogInformation("{Line}", line);
    }

    public void Record(string kind, Customer c, Dictionary<string, object> args) { lock (Events) Events.Add(new(kind, c?.Email, args)); }

    public string CodeFor(string email) { lock (this) return Codes.GetValueOrDefault(email)?.Code; }

    public void ExpireToken(string token)
    {
        lock (this) if (Tokens.TryGetValue(token, out var t)) Tokens[token] = t with { Expires = Now.AddSeconds(-1) };
    }

    public string Issue(Customer c)
    {
        var token = Convert.ToHexString(RandomNumberGenerator.GetBytes(24)).ToLowerInvariant();
        Tokens[token] = new(c.Email, Now + TokenTtl);
        return token;
    }

    public Customer CustomerFor(string token) =>
        token != null && Tokens.TryGetValue(token, out var t) && t.Expires > Now ? Customers.GetValueOrDefault(t.Email) : null;

    public Parent ParentById(int id) => Data.Parents.FirstOrDefault(p => p.Id == id);
    public Brand BrandById(int id) => Data.Brands.FirstOrDefault(b => b.Id == id);
    public Category Cat(int id) => Data.Categories.FirstOrDefault(c => c.Id == id);
    public Category Top(Category c) => c?.Level > 2 ? Cat(c.Parent) ?? c : c;
    public Entity Entity(string type, int id) => Entities.FirstOrDefault(e => e.Type == type && e.Id == id);

    public Product FindProduct(string code)
    {
        code = (code ?? "").Trim().TrimStart('0');
        return code.Length == 0 ? null : Data.Products.FirstOrDefault(p => p.Upc.TrimStart('0') == code);
    }

    public IEnumerable<Product> Related(string type, int id) => Data.Products.Where(p => type switch
    {
        "Parent" => BrandById(p.Brand)?.Parent == id,
        "Brand" => p.Brand == id,
        "Category" => p.Category == id || Cat(p.Category)?.Parent == id,
        "Keyword" => p.Keyword == id,
        _ => false,
    });

    public int TargetOf(Product p, string type) => type switch
    {
        "Parent" => BrandById(p.Brand).Parent,
        "Brand" => p.Brand,
        "Category" => p.Category,
        _ => p.Keyword,
    };

    // Mean of the scored products (0 = none scored).
    public static double Average(IEnumerable<Product> ps)
    {
        var scored = ps.Where(p => p.Score > 0).ToList();
        return scored.Count == 0 ? 0 : Math.Round(scored.Average(p => p.Score), 1);
    }
}

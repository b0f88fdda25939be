// Stand-in for the app's GraphQL backend: the root fields, and those that read the catalogue or sign a customer in.
using System.Security.Cryptography;
using System.Text;

namespace SOLNERIO.Api;

public static partial class Resolvers
{
    const Access O = Access.Open, C = Access.Customer, OC = Access.OptionalCustomer;

    /// <summary>
    /// Query and mutation fields share this one table, so each is answered under either operation
    /// keyword, whereas GraphQL keeps separate root types for the two.
    /// </summary>
    public static readonly Dictionary<string, (Access Access, Func<Ctx, object> Fn)> All = new()
    {
        ["searchTopProducts"] = (O, SearchTop), ["searchByCompany"] = (O, SearchCompany), ["searchByArguement"] = (O, SearchArgument),
        ["products"] = (O, Products), ["getRelatedParent"] = (O, RelatedParent),
        ["parentDetail"] = (O, c => Detail(c, "Parent", c.Int("parent_id"))), ["brandDetail"] = (O, c => Detail(c, "Brand", c.Int("brand_id"))),
        ["categoryDetail"] = (O, c => Detail(c, "Category", c.Int("category_id"))), ["keywordDetail"] = (O, c => Detail(c, "Keyword", c.Int("keyword_id"))),
        ["DetailCategory"] = (O, c => Detail(c, "Category", c.S.Data.Categories.FirstOrDefault(x => Same(x.Name, c.Str("value")))?.Id ?? 0)),
        ["autoSuggestions"] = (O, Suggestions), ["masterAutoSuggestions"] = (O, Suggestions), ["LatestSuggestions"] = (O, Suggestions),
        ["preferredParentData"] = (O, PreferredParent),
        ["valuesPackData"] = (O, c => new { name = c.S.Data.ValuesPacks.Select(v => new { name = v.Name, values_pack_id = v.Id }) }),
        ["storeList"] = (O, StoreList),
        ["generateCodeWithEmail"] = (O, GenerateCode), ["otpVerifiCationLatest"] = (O, VerifyEmailCode), ["accountValidation"] = (O, VerifyMobileCode),
        ["RefreshedToken"] = (O, RefreshToken),
        ["createCustomerSearch"] = (OC, SaveSearch), ["preferencesValidate"] = (OC, PreferenceExists), ["missingProducts"] = (OC, MissingProduct),
        ["customerScannedHistory"] = (C, History), ["createNewCustomer"] = (C, CreateCustomer), ["customerProfile"] = (C, Profile),
        ["createValuePack"] = (C, SaveValuesPacks), ["saveFavouriteStore"] = (C, SaveFavouriteStores), ["saveDefaultStore"] = (OC, SaveDefaultStore),
        ["createPreference"] = (C, CreatePreference), ["preferences"] = (C, PreferenceList),
        ["removePreferenceItem"] = (C, c => RemovePreferences(c, p => p.Id == c.Int("primary_id"))),
        ["removePreferredItem"] = (C, c => RemovePreferences(c, p => p.ParentId == c.Int("parent_id"))),
        ["createListing"] = (C, CreateList), ["customerList"] = (OC, Lists), ["editCustomerList"] = (C, RenameList), ["removeList"] = (C, RemoveList),
        ["getListItems"] = (C, ListItems), ["saveListItems"] = (C, SaveListItem), ["removeListItems"] = (C, RemoveListItem),
        ["replaceListItem"] = (C, ReplaceListItem), ["saveListMark"] = (C, MarkListItem), ["addNotes"] = (C, SaveNote),
        ["activeTrailSubscription"] = (C, FreeTrial), ["savePurchase"] = (C, SavePurchase), ["freeSubscriptionStatus"] = (C, SubscriptionStatus),
        ["updateCustomerSubscription"] = (C, UpdateSubscription), ["deleteCustomer"] = (C, DeleteCustomer),
        ["saveTempData"] = (C, c => Recorded(c, "saveTempData")), ["saveVersion"] = (C, c => Recorded(c, "saveVersion")),
        ["saveAppUseTime"] = (C, c => Recorded(c, "saveAppUseTime")), ["createSupportTicket"] = (C, c => Recorded(c, "createSupportTicket")),
    };

    static bool Same(string a, string b) => string.Equals(a?.Trim(), b?.Trim(), StringComparison.OrdinalIgnoreCase);
    static object Status(int code, string comment) => new { code, comment };
    static int Preferred(Ctx c, int parentId) => c.C?.Prefs.FirstOrDefault(p => p.ParentId == parentId) is { } p ? p.Type + 1 : 0;

    static object Row(Ctx c, Entity e, int? count = null, double? score = null) => new
    {
        primary_id = e.Id, value = e.Name, type = e.Type, score = score ?? e.Score, parent_id = e.ParentId, parent = e.ParentName,
        parent_name = e.ParentName, category = e.CategoryName, category_id = e.CategoryId, upc_count = count ?? e.Count,
        countofproduct = count ?? e.Count, preferred = Preferred(c, e.ParentId),
    };

    // Names containing the keyword; best matches start with it (or one of its words does).
    static (List<object> Best, List<object> Others) Match(Ctx c, params string[] types)
    {
        var kw = c.Str("keyword");
        var hits = c.S.Entities.Where(e => kw.Length > 0 && (types.Length == 0 || types.Contains(e.Type, StringComparer.OrdinalIgnoreCase))
            && e.Name.Contains(kw, StringComparison.OrdinalIgnoreCase)).OrderBy(e => e.Name).ToList();
        bool best(Entity e) => e.Name.Split(' ').Any(w => w.StartsWith(kw, StringComparison.OrdinalIgnoreCase)) || e.Name.StartsWith(kw, StringComparison.OrdinalIgnoreCase);
        return (hits.Where(best).Select(e => Row(c, e)).ToList(), hits.Where(e => !best(e)).Select(e => Row(c, e)).ToList());
    }

    static object SearchTop(Ctx c)
    {
        var t = c.Str("type");
        var (best, rest) = Match(c, t.Length > 0 ? [t] : []);
        int n = best.Count + rest.Count;
        return new { code = n > 0 ? 200 : 204, comment = n > 0 ? "Success" : "No record found.", best_matches = best, non_best_matches = rest };
    }

    static object SearchCompany(Ctx c)
    {
        var (best, rest) = Match(c, "Parent", "Brand");
        int n = best.Count + rest.Count;
        return new { code = n > 0 ? 200 : 204, comment = n > 0 ? "Success" : "No record found.", details = new { best_matches = best, non_best_matches = rest } };
    }

    // type 3 = keywords, 2 = categories, otherwise both.
    static object SearchArgument(Ctx c)
    {
        var (best, rest) = Match(c, c.Int("type") switch { 3 => ["Keyword"], 2 => ["Category"], _ => ["Keyword", "Category"] });
        var all = best.Concat(rest).ToList();
        return new { code = all.Count > 0 ? 200 : 204, comment = all.Count > 0 ? "Success" : "No record found.", details = all };
    }

    // products(sku: ...) and products(filter: {sku: {eq: ...}}).
    static object Products(Ctx c)
    {
        var sku = c.Str("sku");
        if (sku.Length == 0 && (c.Obj("filter")?.GetValueOrDefault("sku") as Dictionary<string, object>)?.GetValueOrDefault("eq") is { } eq) sku = eq.ToString();
        var s = c.S;
        var p = s.FindProduct(sku);
        var page = new { page_size = 20, current_page = 1 };
        if (p == null) return new { code = 204, comment = "Product not found.", total_count = 0, items = Array.Empty<object>(), page_info = page };
        var b = s.BrandById(p.Brand);
        var par = s.ParentById(b.Parent);
        var sub = s.Cat(p.Category);
        var cats = new[] { s.Top(sub), sub }.Distinct().Select(x => new { uid = Convert.ToBase64String(Encoding.UTF8.GetBytes(x.Id.ToString())), name = x.Name, level = x.Level.ToString() });
        var item = new
        {
            name = p.Name, sku = p.Upc, score = p.Score, average = p.Score, categories = cats, brand = new { brand = b.Name, brand_id = b.Id },
            parent = new { parent = par.Name, parent_id = par.Id }, description = new { html = p.Name }, image = new { url = "", label = p.Name },
            price_range = new { minimum_price = new { regular_price = new { value = p.Price, currency = "USD" } } },
        };
        return new { code = 200, comment = "Success", total_count = 1, items = new[] { item }, page_info = page };
    }

    // Other brands in the scanned product's (or the given) category, best score first.
    static object RelatedParent(Ctx c)
    {
        var s = c.S;
        var p = s.FindProduct(c.Str("sku"));
        int catId = p?.Category ?? c.Int("category_id");
        var sub = s.Cat(catId);
        var top = s.Top(sub);
        var rows = s.Related("Category", catId).Where(x => x.Brand != p?.Brand).Select(x => x.Brand).Distinct().Select(s.BrandById)
            .OrderByDescending(b => b.Score).Select(b => new
            {
                brand_id = b.Id, brand_name = b.Name, score = b.Score, parent_id = b.Parent, parent_name = s.ParentById(b.Parent).Name, preferred = Preferred(c, b.Parent),
            }).ToList();
        return new
        {
            error = 0, code = rows.Count > 0 ? 200 : 204, message = rows.Count > 0 ? "Success" : "No related brands found.", category_id = catId,
            category = top?.Name ?? "", subcategory1 = sub?.Name ?? "", subcategory2 = top?.Name ?? "", current_score = p?.Score ?? 0, details = rows,
        };
    }

    // Brands, parents, categories or keywords (the `type` argument) of the products of one parent/brand/category/keyword.
    static object Detail(Ctx c, string source, int id)
    {
        var t = c.Str("type").ToLowerInvariant() switch { "brand" => "Brand", "parent" or "company" => "Parent", "category" => "Category", "keyword" => "Keyword", _ => null };
        int page = Math.Max(1, c.Int("currentPage")), size = c.Int("pageSize") > 0 ? c.Int("pageSize") : 20;
        List<object> rows = t == null ? [] : c.S.Related(source, id).GroupBy(p => c.S.TargetOf(p, t)).Select(g => (e: c.S.Entity(t, g.Key), g))
            .OrderBy(x => x.e.Name).Skip((page - 1) * size).Take(size)
            .Select(x => Row(c, x.e, x.g.Count(), t is "Parent" or "Brand" ? x.e.Score : ApiStore.Average(x.g))).ToList();
        return new { code = rows.Count > 0 ? 200 : 204, comment = rows.Count > 0 ? "Success" : "No record found.", detailsList = rows };
    }

    static object Suggestions(Ctx c) => new { code = 200, comment = "Success", details = c.S.Entities.Select(e => Row(c, e)) };

    static object PreferredParent(Ctx c)
    {
        var s = c.S;
        int id = c.Int("primary_id");
        var par = c.Str("type").ToLowerInvariant() == "brand" ? s.ParentById(s.BrandById(id)?.Parent ?? 0) : s.ParentById(id);
        if (par == null) return new { code = 204, comment = "No record found.", details = (object)null };
        return new { code = 200, comment = "Success", details = (object)new { parent_name = par.Name, parent_id = par.Id, score = par.Score, preferred = Preferred(c, par.Id) } };
    }

    static object StoreList(Ctx c)
    {
        int page = Math.Max(1, c.Int("currentPage")), size = c.Int("pageSize") > 0 ? c.Int("pageSize") : 10;
        var rows = c.S.Data.Stores.Skip((page - 1) * size).Take(size).Select(x => new { primary_id = x.BannerId, store_name = x.Name }).ToList();
        return new { code = rows.Count > 0 ? 200 : 204, comment = rows.Count > 0 ? "Success" : "No record found.", details = rows };
    }

    // The app encrypts email, mobile number and device id with Utility.EncryptString (AES-CBC, zero IV); these match it.
    static Aes Cipher()
    {
        var aes = Aes.Create();
        aes.Key = SHA256.HashData(Encoding.ASCII.GetBytes("<encryption-key>"));
        return aes;
    }
    static string Encrypt(string text) => Convert.ToBase64String(Cipher().EncryptCbc(Encoding.ASCII.GetBytes(text), new byte[16]));
    static string Decrypt(string cipher)
    {
        try { return Encoding.ASCII.GetString(Cipher().DecryptCbc(Convert.FromBase64String(cipher), new byte[16])); }
        catch (Exception) { return null; }
    }

    static object GenerateCode(Ctx c)
    {
        var input = c.Obj("input") ?? [];
        string mobile = input.GetValueOrDefault("firstentry127_pp") as string, device = input.GetValueOrDefault("thirdentry128_nn") as string;
        var email = Decrypt(input.GetValueOrDefault("secondentry124_ss") as string ?? "")?.Trim().ToLowerInvariant();
        if (email == null || !email.Contains('@'))
            return new { customer = new { code = 400, comment = "Please enter a valid email address.", device_id = device, mobile_number = mobile } };
        var code = RandomNumberGenerator.GetInt32(1000, 10000).ToString();
        c.S.Codes[email] = new(code, mobile, device);
        c.S.Write($"one-time code for {email}: {code}");
        return new { customer = new { code = 200, comment = "A code has been sent to your email.", device_id = device, mobile_number = mobile, account_code = "" } };
    }

    static object VerifyEmailCode(Ctx c) => Verify(c, Decrypt(c.Str("datavalue_pp"))?.Trim().ToLowerInvariant(), c.Str("datavalue_nn"), c.Str("datavalue_ss"));

    static object VerifyMobileCode(Ctx c) =>
        Verify(c, c.S.Codes.FirstOrDefault(x => x.Value.Mobile == c.Str("mobile_number") && x.Value.Code == c.Str("accountCode")).Key, c.Str("mobile_number"), c.Str("device_id"));

    // Checks the one-time code, makes the customer on first sign-in, issues a token and tells the app what the customer has filled in.
    static object Verify(Ctx c, string email, string mobile, string device)
    {
        var s = c.S;
        var pending = email == null ? null : s.Codes.GetValueOrDefault(email);
        if (pending == null || pending.Code != c.Str("accountCode"))
            return new { code = 401, comment = "Invalid code.", iscodeValidated = 0, device_id = device, accountCode = c.Str("accountCode") };
        s.Codes.Remove(email);
        bool old = s.Customers.TryGetValue(email, out var cu);
        if (!old) s.Customers[email] = cu = new Customer { Id = s.NextId(), Email = email };
        cu.EncMobile = mobile.Length > 0 ? mobile : pending.Mobile;
        cu.EncDevice = device.Length > 0 ? device : pending.Device;
        cu.Os = c.Str("os");
        return new
        {
            code = 200, comment = "Code verified.", iscodeValidated = 1, device_id = cu.EncDevice, accountCode = c.Str("accountCode"), access_token = s.Issue(cu),
            old_user = old, customerProfile = cu.Profile, valuePack = cu.ValuePacks.Count > 0, favoriteStore = cu.Stores.Count > 0, preference = cu.Prefs.Count > 0,
            is_subscribed = cu.SubEnd > s.Now, banner_id = cu.BannerId, magicotp = "0",
            // a one-store choice is answered as the store's name, the way the app shows it
            store_type = cu.StoreType == "SelectOneStore" ? s.Data.Stores.FirstOrDefault(x => x.BannerId.ToString() == cu.BannerId)?.Name ?? cu.StoreType : cu.StoreType,
            subscription_details = new { start_date = Ny(cu.SubStart), end_date = Ny(cu.SubEnd), product_id = cu.ProductId },
        };
    }

    // Renews a known token, expired or not; an unknown one is refused.
    static object RefreshToken(Ctx c)
    {
        var s = c.S;
        if (c.Token == null || !s.Tokens.TryGetValue(c.Token, out var t) || !s.Customers.TryGetValue(t.Email, out var cu))
            return new { code = 401, comment = "Invalid token.", token = (string)null };
        s.Tokens.Remove(c.Token);
        return new { code = 200, comment = "Token refreshed.", token = s.Issue(cu) };
    }

    // Times go out as New York wall-clock time, as the app reads them; "no date" is the epoch.
    static string Ny(DateTime? utc)
    {
        if (utc == null) return "1970-01-01 00:00:00";
        var ny = TimeZoneInfo.FindSystemTimeZoneById("America/New_York");
        return TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(utc.Value, DateTimeKind.Utc), ny).ToString("yyyy-MM-dd HH:mm:ss");
    }
}

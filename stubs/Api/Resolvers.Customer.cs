// Stand-in for the app's GraphQL backend: the root fields that keep a customer's own data.
using System.Globalization;

namespace SOLNERIO.Api;

public static partial class Resolvers
{
    const int TrialDays = 30;

    static object Recorded(Ctx c, string kind)
    {
        c.S.Record(kind, c.C, c.A);
        if (kind == "saveTempData" && c.Str("os").Length > 0) c.C.Os = c.Str("os");
        return Status(200, "Saved.");
    }

    static object MissingProduct(Ctx c)
    {
        if (c.Str("upc").Length == 0) return Status(400, "The UPC is required.");
        if (c.Str("image").Length == 0) return Status(400, "Please take a photo of the product.");
        if (c.S.BrandById(c.Int("brand_id")) == null) return Status(400, "Please pick the product's brand.");
        c.S.Record("missingProducts", c.C, c.A);
        return Status(200, "Thank you, the product has been reported.");
    }

    // A scan (or search) the app reports; kept only when a customer is signed in.
    static object SaveSearch(Ctx c)
    {
        var i = c.Obj("input") ?? [];
        string term = $"{i.GetValueOrDefault("term")}".Trim(), os = $"{i.GetValueOrDefault("os")}", ip = $"{i.GetValueOrDefault("ip_address")}";
        int type = int.TryParse($"{i.GetValueOrDefault("type")}", out var t) ? t : 0;
        c.C?.Scans.Add(new(term, os, ip, type, c.S.Now));
        return new { code = 200, comment = c.C == null ? "Not kept: no customer signed in." : "Search saved.", search_term = new { term, customer_id = c.C?.Id ?? 0, os, ip_address = ip, type } };
    }

    static object History(Ctx c)
    {
        var s = c.S;
        var rows = c.C.Scans.AsEnumerable().Reverse().Select(x => (x, p: s.FindProduct(x.Term))).Where(x => x.p != null).Select(x =>
        {
            var b = s.BrandById(x.p.Brand);
            var sub = s.Cat(x.p.Category);
            var top = s.Top(sub);
            return new
            {
                upc = x.p.Upc, product_desc = x.p.Name, score = x.p.Score, brand_id = b.Id, brand = b.Name, parent_id = b.Parent, parent = s.ParentById(b.Parent).Name,
                preferred = Preferred(c, b.Parent), category = top.Name, subcategory1 = sub.Name, subcategory2 = top.Name, date = Ny(x.x.Date),
            };
        }).ToList();
        return new { code = rows.Count > 0 ? 200 : 204, comment = rows.Count > 0 ? "Success" : "No history found.", scannedHistory = rows };
    }

    static object CreateCustomer(Ctx c)
    {
        var i = c.Obj("input") ?? [];
        string v(string k) => $"{i.GetValueOrDefault(k)}".Trim();
        object answer(int code, string message) => new { customer = new { response = new { code, customer_id = c.C.Id, message } } };
        var email = v("email").ToLowerInvariant();
        if (email.Length > 0 && email != c.C.Email && c.S.Customers.ContainsKey(email)) return answer(202, "This email is already registered.");
        if (v("zip_code").Length != 5 || !v("zip_code").All(char.IsAsciiDigit)) return answer(400, "Please enter a valid 5-digit zip code.");
        int year = int.TryParse(v("date_of_birth"), out var y) ? y : DateTime.TryParse(v("date_of_birth"), CultureInfo.InvariantCulture, out var d) ? d.Year : 0;
        if (year < 1900 || year > c.S.Now.Year) return answer(400, "Please enter a valid birth year.");
        (c.C.Zip, c.C.Gender, c.C.BirthYear, c.C.Profile) = (v("zip_code"), v("gender"), year.ToString(), true);
        return answer(200, "Profile saved.");
    }

    static object Profile(Ctx c)
    {
        var (cu, d) = (c.C, c.S.Data);
        return new
        {
            code = 200, comment = "Success", details = new
            {
                profiledata1 = Encrypt(cu.Email), profiledata2 = cu.EncMobile, zip_code = cu.Zip, gender = cu.Gender, birth_year = cu.BirthYear,
                // always three entries, as the real backend sends (an empty one has id 0)
                value_packs = cu.ValuePacks.Concat([0, 0, 0]).Take(3).Select(id => new { values_pack_id = id, values_pack_name = d.ValuesPacks.FirstOrDefault(v => v.Id == id)?.Name ?? "" }),
                favourite_store = cu.Stores.Select((id, n) => new { banner_id = id, banner_name = d.Stores.First(x => x.BannerId == id).Name, sequence = (n + 1).ToString() }),
            },
        };
    }

    static object SaveValuesPacks(Ctx c)
    {
        var ids = new[] { c.Int("vp1"), c.Int("vp2"), c.Int("vp3") }.Where(i => i != 0).Distinct().ToList();
        object answer(int code, string comment) => new { code, comment, vp1 = c.Int("vp1"), vp2 = c.Int("vp2"), vp3 = c.Int("vp3"), customer_id = c.C.Id };
        if (ids.Count == 0) return answer(400, "Please choose your values packs.");
        if (ids.Any(i => c.S.Data.ValuesPacks.All(v => v.Id != i))) return answer(400, "Unknown values pack.");
        c.C.ValuePacks = ids;
        return answer(200, "Values packs saved.");
    }

    // store_id: "101,103,0,..." in the customer's order; 0 = an empty slot.
    static object SaveFavouriteStores(Ctx c)
    {
        var ids = c.Str("store_id").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
            .Select(x => int.TryParse(x, out var i) ? i : -1).Where(i => i != 0).Distinct().ToList();
        if (ids.Count == 0) return Status(400, "Please choose at least one store.");
        if (ids.Any(i => c.S.Data.Stores.All(x => x.BannerId != i))) return Status(400, "Unknown store.");
        c.C.Stores = ids;
        return Status(200, "Favourite stores saved.");
    }

    static object SaveDefaultStore(Ctx c)
    {
        if (c.Str("store_type").Length == 0) return Status(400, "Please choose a store.");
        if (c.C != null) (c.C.StoreType, c.C.BannerId) = (c.Str("store_type"), c.Str("banner_id"));
        return Status(200, "Store selection saved.");
    }

    // type 0 = preferred, 1 = not preferred; answers elsewhere show it as preferred 1 / 2 (0 = none).
    static object CreatePreference(Ctx c)
    {
        int pid = c.Int("parent_id"), type = c.Int("type");
        object answer(int code, string comment) => new { preference = new { code, type, comment } };
        if (c.S.ParentById(pid) == null || type is not (0 or 1)) return answer(400, "Unknown company or preference type.");
        var p = c.C.Prefs.FirstOrDefault(x => x.ParentId == pid);
        if (p?.Type == type) return answer(202, "Preference already saved.");
        if (p == null) c.C.Prefs.Add(p = new Pref { Id = c.S.NextId(), ParentId = pid });
        p.Type = type;
        return answer(200, type == 0 ? "Added to preferred." : "Added to not preferred.");
    }

    // The app sends the brand name as `brand` and the parent id as `parent`.
    static object PreferenceExists(Ctx c)
    {
        var p = c.C?.Prefs.FirstOrDefault(x => x.ParentId == c.Int("parent"));
        return new { Records = new { code = p == null ? 200 : 202, type = p?.Type, comment = p == null ? "No preference saved." : "Preference saved." } };
    }

    static object PreferenceList(Ctx c) => new
    {
        allRecords = c.C.Prefs.Select(p => new
        {
            primary_id = p.Id, customer_id = c.C.Id, parent_id = p.ParentId, parent = c.S.ParentById(p.ParentId).Name, score = c.S.ParentById(p.ParentId).Score,
            brand = string.Join(", ", c.S.Data.Brands.Where(b => b.Parent == p.ParentId).Select(b => b.Name)), type = p.Type,
        }),
    };

    static object RemovePreferences(Ctx c, Predicate<Pref> which) =>
        c.C.Prefs.RemoveAll(which) > 0 ? Status(200, "Preference removed.") : Status(204, "No such preference.");

    static ShopList FindList(Ctx c, int id) => c.C.Lists.FirstOrDefault(l => l.Id == id);
    static (ShopList List, ListItem Item) FindItem(Ctx c) => c.C.Lists.SelectMany(l => l.Items.Select(i => (l, i))).FirstOrDefault(x => x.i.Id == c.Int("item_id"));

    static ShopList NewList(Ctx c, string name)
    {
        var l = new ShopList { Id = c.S.NextId(), Name = name };
        c.C.Lists.Add(l);
        return l;
    }

    static object CreateList(Ctx c)
    {
        var name = c.Str("name");
        if (name.Length == 0) return new { code = 400, comment = "Please enter a list name.", primary_id = 0, name };
        if (c.C.Lists.Any(l => Same(l.Name, name))) return new { code = 204, comment = "This list name already exists.", primary_id = 0, name };
        return new { code = 200, comment = "List created.", primary_id = NewList(c, name).Id, name };
    }

    static object Lists(Ctx c)
    {
        var ls = c.C?.Lists ?? []; // no one signed in: no lists
        return new { code = ls.Count > 0 ? 200 : 204, comment = ls.Count > 0 ? "Success" : "No lists yet.", details = ls.Select(l => new { name = l.Name, list_id = l.Id, status = 1 }) };
    }

    static object RenameList(Ctx c)
    {
        var (l, name) = (FindList(c, c.Int("list_id")), c.Str("name"));
        if (l == null) return Status(204, "List not found.");
        if (name.Length == 0) return Status(400, "Please enter a list name.");
        if (c.C.Lists.Any(x => x != l && Same(x.Name, name))) return Status(206, "This list name already exists.");
        l.Name = name;
        return Status(200, "List renamed.");
    }

    static object RemoveList(Ctx c) => c.C.Lists.RemoveAll(l => l.Id == c.Int("list_id")) > 0 ? Status(200, "List removed.") : Status(204, "List not found.");

    static object ListItems(Ctx c)
    {
        var l = FindList(c, c.Int("list_id"));
        return new
        {
            code = l?.Items.Count > 0 ? 200 : 204, comment = l == null ? "List not found." : l.Items.Count > 0 ? "Success" : "No items in this list.", note = l?.Note ?? "",
            details = (l?.Items ?? []).Select(i => new { item_id = i.Id, keyword = i.Keyword, brand = i.Brand, category_name = i.Category, mark = i.Mark, score = i.Score }),
        };
    }

    // An item as the app describes it; its aisle (category) and score come from the catalogue where it names something known.
    static ListItem NewItem(Ctx c, int id, int mark)
    {
        var s = c.S;
        var p = s.FindProduct(c.Str("upc"));
        var kw = s.Data.Keywords.FirstOrDefault(x => Same(x.Name, c.Str("keyword")));
        var score = p?.Score ?? s.Data.Brands.FirstOrDefault(x => Same(x.Name, c.Str("brand")))?.Score
            ?? s.Data.Parents.FirstOrDefault(x => Same(x.Name, c.Str("parent")))?.Score ?? (kw == null ? 0 : s.Entity("Keyword", kw.Id).Score);
        var category = c.Str("category").Length > 0 ? c.Str("category") : s.Cat(p?.Category ?? kw?.Category ?? 0)?.Name ?? "Other";
        return new ListItem { Id = id, Mark = mark, Brand = c.Str("brand"), Parent = c.Str("parent"), Keyword = c.Str("keyword"), Upc = c.Str("upc"), Category = category, Score = score };
    }

    static bool SameItem(ListItem a, ListItem b) => Same(a.Brand, b.Brand) && Same(a.Parent, b.Parent) && Same(a.Keyword, b.Keyword) && Same(a.Category, b.Category) && Same(a.Upc, b.Upc);

    // list_id > 0 adds to that list (201); otherwise makes the list list_name and adds to it (200).
    static object SaveListItem(Ctx c)
    {
        var l = FindList(c, c.Int("list_id"));
        if (c.Int("list_id") > 0 && l == null) return Status(404, "List not found.");
        if (l == null)
        {
            var name = c.Str("list_name");
            if (name.Length == 0) return Status(400, "Please enter a list name.");
            if (c.C.Lists.Any(x => Same(x.Name, name))) return Status(206, "This list name already exists.");
            l = NewList(c, name);
        }
        var item = NewItem(c, c.S.NextId(), 0);
        if (l.Items.Any(x => SameItem(x, item))) return Status(208, "This item is already in the list.");
        l.Items.Add(item);
        return c.Int("list_id") > 0 ? Status(201, "Item added to the list.") : Status(200, "List created and item added.");
    }

    static object RemoveListItem(Ctx c)
    {
        var (l, i) = FindItem(c);
        if (l == null) return Status(204, "Item not found.");
        l.Items.Remove(i);
        return Status(200, "Item removed.");
    }

    static object MarkListItem(Ctx c)
    {
        var (l, i) = FindItem(c);
        if (l == null) return Status(204, "Item not found.");
        i.Mark = 1 - i.Mark;
        return Status(200, i.Mark == 1 ? "Item marked." : "Item unmarked.");
    }

    static object ReplaceListItem(Ctx c)
    {
        var (l, i) = FindItem(c);
        if (l == null) return Status(204, "Item not found.");
        var n = NewItem(c, i.Id, i.Mark);
        if (SameItem(n, i)) return Status(208, "This item has already been replaced.");
        l.Items[l.Items.IndexOf(i)] = n;
        return Status(201, "Item replaced.");
    }

    static object SaveNote(Ctx c)
    {
        var l = FindList(c, c.Int("list_id"));
        if (l == null) return Status(204, "List not found.");
        l.Note = c.Str("note");
        return Status(200, "Note saved.");
    }

    static object FreeTrial(Ctx c)
    {
        var (cu, now) = (c.C, c.S.Now);
        if (cu.TrialUsed) return new { code = 206, comment = "The free trial has already been used.", details = (object)null };
        cu.TrialUsed = true;
        if (!(cu.SubEnd > now)) (cu.SubStart, cu.SubEnd, cu.ProductId) = (now, now.AddDays(TrialDays), "free_trial");
        return new { code = 200, comment = "Free trial started.", details = (object)new { start_date = Ny(cu.SubStart), end_date = Ny(cu.SubEnd) } };
    }

    static DateTime? Utc(string s) =>
        DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out var d) ? d : null;

    // Kept as the app reports it (the store's purchase already happened on the phone).
    static object SavePurchase(Ctx c)
    {
        if (c.Str("order_id").Length == 0 || c.Str("product_id").Length == 0) return Status(400, "Order and product are required.");
        c.S.Record("savePurchase", c.C, c.A);
        (c.C.ProductId, c.C.SubStart) = (c.Str("product_id"), Utc(c.Str("purchase_time")) ?? c.S.Now);
        c.C.SubEnd = Utc(c.Str("end_date")) ?? c.C.SubEnd;
        return Status(200, "Purchase saved.");
    }

    static object SubscriptionStatus(Ctx c) => c.C.SubEnd == null
        ? new { code = 204, comment = "No subscription.", details = (object)null }
        : new { code = 200, comment = c.C.SubEnd > c.S.Now ? "Subscription active." : "Subscription expired.", details = (object)new { end_datetime = Ny(c.C.SubEnd) } };

    static object UpdateSubscription(Ctx c)
    {
        c.S.Record("updateCustomerSubscription", c.C, c.A);
        if (Utc(c.Str("end_date")) is { } end) c.C.SubEnd = end;
        return new { code = 200, comment = "Subscription updated.", update_end_date = Ny(c.C.SubEnd) };
    }

    static object DeleteCustomer(Ctx c)
    {
        var s = c.S;
        s.Record("deleteCustomer", c.C, c.A);
        s.Customers.Remove(c.C.Email);
        s.Codes.Remove(c.C.Email);
        foreach (var t in s.Tokens.Where(t => t.Value.Email == c.C.Email).ToList()) s.Tokens.Remove(t.Key);
        return Status(200, "Account deleted.");
    }
}

// Stand-in for the app's GraphQL backend: parsing, argument values, selection projection and errors.
using System.Collections;
using System.Globalization;
using System.Reflection;
using GraphQLParser;
using GraphQLParser.AST;

namespace SOLNERIO.Api;

public enum Access { Open, Customer, OptionalCustomer }

public sealed class Ctx
{
    public ApiStore S;
    public Customer C;
    public string Token;
    public Dictionary<string, object> A;
    public string Str(string n) => A.TryGetValue(n, out var v) && v != null ? Convert.ToString(v, CultureInfo.InvariantCulture).Trim() : "";
    public int Int(string n) => int.TryParse(Str(n), out var i) ? i : 0;
    public Dictionary<string, object> Obj(string n) => A.GetValueOrDefault(n) as Dictionary<string, object>;
}

public static class GraphQL
{
    public static readonly object Unauthenticated = Error("Unauthenticated.");

    public static object Error(string message) => new { errors = new[] { new { message } } };

    public static object Execute(ApiStore store, string query, string token)
    {
        GraphQLDocument doc;
        try { doc = Parser.Parse(query ?? ""); }
        catch (Exception e) { return Error(e.Message); }
        // Only the first operation in the document runs, and fragment spreads in selections are
        // skipped, whereas GraphQL runs the operation the request names and expands its fragments.
        var op = doc.Definitions.OfType<GraphQLOperationDefinition>().FirstOrDefault();
        if (op == null) return Error("No operation in the query.");
        var data = new Dictionary<string, object>();
        lock (store)
        {
            var customer = store.CustomerFor(token);
            foreach (var f in op.SelectionSet.Selections.OfType<GraphQLField>())
            {
                var name = f.Name.StringValue;
                if (!Resolvers.All.TryGetValue(name, out var r)) return Error($"Cannot query field \"{name}\" on type \"{op.Operation}\".");
                if (customer == null && (r.Access == Access.Customer || r.Access == Access.OptionalCustomer && !string.IsNullOrEmpty(token)))
                    return Unauthenticated;
                var ctx = new Ctx { S = store, C = customer, Token = token, A = Args(f.Arguments?.Items) };
                data[f.Alias?.Name.StringValue ?? name] = Project(r.Fn(ctx), f.SelectionSet);
            }
        }
        return new { data };
    }

    /// <summary>
    /// Argument names match here regardless of case, whereas GraphQL names are case-sensitive.
    /// </summary>
    static Dictionary<string, object> Args(IEnumerable<GraphQLArgument> args) =>
        (args ?? []).ToDictionary(a => a.Name.StringValue, a => Value(a.Value), StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// A $variable comes out null here and an integer beyond 32 bits stays a long, whereas GraphQL
    /// substitutes variables and rejects such an Int.
    /// </summary>
    static object Value(GraphQLValue v) => v switch
    {
        GraphQLStringValue s => s.Value.ToString(),
        GraphQLIntValue i => long.Parse(i.Value.ToString(), CultureInfo.InvariantCulture) is var l && l is >= int.MinValue and <= int.MaxValue ? (int)l : l,
        GraphQLFloatValue f => double.Parse(f.Value.ToString(), CultureInfo.InvariantCulture),
        GraphQLBooleanValue b => b.BoolValue,
        GraphQLEnumValue e => e.Name.StringValue,
        GraphQLListValue l => (l.Values ?? []).Select(Value).ToList(),
        GraphQLObjectValue o => (o.Fields ?? []).ToDictionary(x => x.Name.StringValue, x => Value(x.Value), StringComparer.OrdinalIgnoreCase),
        _ => null,
    };

    // Keeps only the fields the selection set asks for (alias as key), walking dictionaries, lists and plain objects.
    static object Project(object v, GraphQLSelectionSet sel)
    {
        if (v == null || sel == null || v is string) return v;
        if (v is IEnumerable list && v is not IDictionary) return list.Cast<object>().Select(x => Project(x, sel)).ToList();
        var result = new Dictionary<string, object>();
        foreach (var f in sel.Selections.OfType<GraphQLField>())
        {
            var name = f.Name.StringValue;
            object val = v is IDictionary<string, object> d ? (d.TryGetValue(name, out var x) ? x : null)
                : v.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase)?.GetValue(v);
            result[f.Alias?.Name.StringValue ?? name] = Project(val, f.SelectionSet);
        }
        return result;
    }
}

// Stand-in for the company's web server that miraVan calls: its tables in one SQLite file, the one reader for every
// body shape the app posts, and the figures (stock, sales, balances) computed from what is stored.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using SQLite;

namespace miraVanServer
{
    /// <summary>
    /// Requests reach the data through Fields.ReadAsync, which turns a form, a query string or a
    /// JSON body into records in which a later value for a key fills it only while the earlier one
    /// is still empty. Store opens one shared connection and creates every table. Seed fills the
    /// tables only when no company is stored yet. Invoices merges sale summaries, sold lines and
    /// arrangements by invoice number, and SalesBetween and Accounts filter or group its result.
    /// Stock nets received against sold quantities by the item name before any "-|-".
    /// </summary>
    public class Company
    {
        [PrimaryKey] public string Companyxid { get; set; }
        public string Companyx { get; set; }
        public string Address { get; set; }
        public string Telephone { get; set; }
        public string Email { get; set; }
        public string Status { get; set; }
    }

    public class User
    {
        [PrimaryKey, AutoIncrement] public int Id { get; set; }
        public string Companyxid { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string Companyxgroup { get; set; }
        public string Fileno { get; set; }
    }

    public class Item
    {
        [PrimaryKey, AutoIncrement] public int Id { get; set; }
        public string Companyxid { get; set; }
        public string Description { get; set; }
        public string Description2 { get; set; }
        public string Barcode { get; set; }
        public double Price { get; set; }
        public double CostPrice { get; set; }
        public string RawType { get; set; }
        public string RawName { get; set; }
        public string MergeCode { get; set; }
        public string ImageType { get; set; }
        public byte[] Image { get; set; }
    }

    /// <summary>Stock received (seed, insert_inventory, insert_inventory2).</summary>
    public class StockIn
    {
        [PrimaryKey, AutoIncrement] public int Id { get; set; }
        public string Companyxid { get; set; }
        public string Description2 { get; set; }
        public double Qty { get; set; }
        public string Invoiceno { get; set; }
        public string Ddate { get; set; }
        public string Users { get; set; }
    }

    /// <summary>A sold line (salesinsert2026, Addsales).</summary>
    public class SaleLine
    {
        [PrimaryKey, AutoIncrement] public int Id { get; set; }
        public string Companyxid { get; set; }
        public string Invoiceno { get; set; }
        public string Description2 { get; set; }
        public string RawName { get; set; }
        public double UnitPrice { get; set; }
        public double UnitQty { get; set; }
        public double UnitTotal { get; set; }
        public double TotalPayable { get; set; }
        public string Ddate { get; set; }
        public string Users { get; set; }
        public string Clientname { get; set; }
        public string Companyx { get; set; }
    }

    /// <summary>A line of a held ("saved") sale (salesinsert2022_save); listed by list_save.</summary>
    public class SavedLine : SaleLine
    {
    }

    /// <summary>A sale's summary (Insertsales, add_sales).</summary>
    public class Sale
    {
        [PrimaryKey, AutoIncrement] public int Id { get; set; }
        public string Companyxid { get; set; }
        public string Invoiceno { get; set; }
        public string Users { get; set; }
        public double TotalPayable { get; set; }
        public string Ddate { get; set; }
        public string Status { get; set; }
    }

    /// <summary>A pay-later arrangement (updatearrangement); Pending until Insertpay books its payment.</summary>
    public class Arrangement
    {
        [PrimaryKey, AutoIncrement] public int Id { get; set; }
        public string Companyxid { get; set; }
        public string Invoiceno { get; set; }
        public string Users { get; set; }
        public string Clientname { get; set; }
        public double TotalPaid { get; set; }
        public double TotalPayable { get; set; }
        public string Ddate { get; set; }
        public bool Pending { get; set; }
    }

    /// <summary>The amount paid on a pay-later invoice, booked by Insertpay from its arrangement.</summary>
    public class Payment
    {
        [PrimaryKey, AutoIncrement] public int Id { get; set; }
        public string Companyxid { get; set; }
        public string Invoiceno { get; set; }
        public string Users { get; set; }
        public double Amount { get; set; }
        public string Ddate { get; set; }
    }

    public class Customer
    {
        [PrimaryKey, AutoIncrement] public int Id { get; set; }
        public string Companyxid { get; set; }
        public string CustomerId { get; set; }
        public string CustomerName { get; set; }
        public string Email { get; set; }
        public string Mobile { get; set; }
        public string Address { get; set; }
        public string Note { get; set; }
        public double RunningBalance { get; set; }

        // A customer of the company from the fields the app (or the seed) sends.
        public static Customer From(string companyxid, Fields f) => new Customer
        {
            Companyxid = companyxid,
            CustomerId = f["customerid"],
            CustomerName = f["clientname"],
            Email = f["customeremail"],
            Mobile = f["mobilenumber"],
            Address = f["address"],
            Note = f["note"],
            RunningBalance = Store.Num(f["runningbalance"]),
        };
    }

    /// <summary>One invoice as the lists show it, computed from sales, sold lines, arrangements and payments.</summary>
    public class Invoice
    {
        public string Companyxid;
        public string Invoiceno;
        public string Clientname;
        public string Users;
        public string Ddate;
        public double Payable;
        public double Paid;
        public string Mode;
        public string Status;
        public bool IsSale;
        public List<SaleLine> Lines;
        public double Balance => Payable - Paid;
    }

    /// <summary>
    /// One posted record, whatever its shape: form fields or JSON, flat or under one wrapper key, one object or an
    /// array. Keys are compared lower-case without underscores, and the callers' name variants read as one.
    /// </summary>
    public sealed class Fields
    {
        static readonly string[] Wrappers = { "newin", "ls", "params", "postadd", "jsondata", "requestdata", "data", "clientunit", "records", "savetable" };

        static readonly Dictionary<string, string> Aliases = new Dictionary<string, string>
        {
            ["username"] = "users",
            ["customername"] = "clientname",
            ["amountpaid"] = "totalpaid",
            ["totalvalue"] = "totalpayable",
            ["exirydate"] = "expirydate",
        };

        readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public string this[string name] => values.TryGetValue(name, out var v) && v != null ? v.Trim() : "";

        public bool Has(string name) => values.ContainsKey(name);

        static string Key(string name)
        {
            string k = name.Replace("_", "").ToLowerInvariant();
            return Aliases.TryGetValue(k, out var alias) ? alias : k;
        }

        void Set(string name, string value)
        {
            string k = Key(name);
            if (!values.TryGetValue(k, out var old) || string.IsNullOrEmpty(old))
            {
                values[k] = value;
            }
        }

        public static Fields FromPairs(IEnumerable<KeyValuePair<string, string>> pairs)
        {
            var f = new Fields();
            foreach (var p in pairs)
            {
                f.Set(p.Key, p.Value);
            }
            return f;
        }

        public static Fields FromJson(JsonObject o)
        {
            var f = new Fields();
            foreach (var p in o)
            {
                f.Set(p.Key, p.Value is JsonValue v ? (v.TryGetValue(out string s) ? s : v.ToJsonString()) : null);
            }
            return f;
        }

        static IEnumerable<JsonObject> Objects(JsonNode node)
        {
            if (node is JsonArray array)
            {
                return array.SelectMany(Objects);
            }
            if (node is not JsonObject o)
            {
                return Enumerable.Empty<JsonObject>();
            }
            foreach (var p in o)
            {
                if (Wrappers.Contains(Key(p.Key)) && p.Value is JsonObject or JsonArray)
                {
                    return Objects(p.Value);
                }
            }
            if (o.Count == 1 && o.First().Value is JsonObject or JsonArray)
            {
                return Objects(o.First().Value);
            }
            return new[] { o };
        }

        /// <summary>Every record in the request body; a body-less request gives its query string as one record.</summary>
        public static async Task<List<Fields>> ReadAsync(HttpRequest request)
        {
            if (request.HasFormContentType)
            {
                var form = await request.ReadFormAsync();
                return new List<Fields> { FromPairs(form.Select(p => new KeyValuePair<string, string>(p.Key, p.Value.ToString()))) };
            }
            string body = await new StreamReader(request.Body).ReadToEndAsync();
            if (string.IsNullOrWhiteSpace(body))
            {
                return new List<Fields> { FromPairs(request.Query.Select(p => new KeyValuePair<string, string>(p.Key, p.Value.ToString()))) };
            }
            return Objects(JsonNode.Parse(body)).Select(FromJson).ToList();
        }
    }

    public sealed class Store : IDisposable
    {
        public const string General = "General Customer";

        /// <summary>Lock the store around every use: requests come on many threads.</summary>
        public readonly SQLiteConnection Db;

        public Store(string path)
        {
            Db = new SQLiteConnection(path);
            Db.CreateTable<Company>();
            Db.CreateTable<User>();
            Db.CreateTable<Item>();
            Db.CreateTable<StockIn>();
            Db.CreateTable<SaleLine>();
            Db.CreateTable<SavedLine>();
            Db.CreateTable<Sale>();
            Db.CreateTable<Arrangement>();
            Db.CreateTable<Payment>();
            Db.CreateTable<Customer>();
        }

        public void Dispose() => Db.Dispose();

        /// <summary>Inserts a new row (id 0) or updates a stored one.</summary>
        public void Save(object row, int id)
        {
            if (id == 0)
            {
                Db.Insert(row);
            }
            else
            {
                Db.Update(row);
            }
        }

        static IEnumerable<Fields> Records(JsonNode node) => (node?.AsArray() ?? new JsonArray()).Select(x => Fields.FromJson(x.AsObject()));

        // ---- values ----

        public static string Today => DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

        /// <summary>An amount or quantity as the app sends it ("1,500.00", "2", "" or null); 0 when it is not a number.</summary>
        public static double Num(string s)
        {
            string t = (s ?? "").Replace(",", "").Trim();
            return double.TryParse(t, NumberStyles.Float, CultureInfo.InvariantCulture, out double v) ? v : 0;
        }

        public static bool IsNum(string s) => double.TryParse((s ?? "").Replace(",", "").Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out _);

        public static string Money(double v) => Math.Round(v, 2).ToString("0.00", CultureInfo.InvariantCulture);

        public static string Qty(double v) => Math.Round(v, 3).ToString("0.###", CultureInfo.InvariantCulture);

        /// <summary>A date as yyyy-MM-dd; today when it is blank or not a date.</summary>
        public static string Day(string s)
        {
            s = (s ?? "").Trim();
            if (s.Length >= 10 && DateTime.TryParseExact(s.Substring(0, 10), "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var d))
            {
                return d.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            }
            string[] formats = { "M/d/yyyy", "M/d/yyyy H:mm:ss", "M/d/yyyy h:mm:ss tt" };
            if (DateTime.TryParseExact(s, formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out d) ||
                DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out d))
            {
                return d.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            }
            return Today;
        }

        public static bool Same(string a, string b) => string.Equals((a ?? "").Trim(), (b ?? "").Trim(), StringComparison.OrdinalIgnoreCase);

        /// <summary>An item's name as a sold line carries it: a "name -|- price" text counts as its name.</summary>
        public static string ItemName(string description2)
        {
            string s = description2 ?? "";
            int cut = s.IndexOf("-|-", StringComparison.Ordinal);
            return (cut >= 0 ? s.Substring(0, cut) : s).Trim();
        }

        // ---- look-ups ----

        public Company FindCompany(string companyxid)
        {
            return Db.Table<Company>().ToList().FirstOrDefault(c => Same(c.Companyxid, companyxid));
        }

        public User FindUser(string companyxid, string username)
        {
            return Db.Table<User>().Where(u => u.Companyxid == companyxid).ToList().FirstOrDefault(u => Same(u.Username, username));
        }

        public List<Item> Items(string companyxid) => Db.Table<Item>().Where(i => i.Companyxid == companyxid).OrderBy(i => i.Id).ToList();

        public Item FindItem(string companyxid, string description2) => Items(companyxid).FirstOrDefault(i => Same(i.Description2, ItemName(description2)));

        /// <summary>Stock of each item of the company by name: received minus sold.</summary>
        public Dictionary<string, double> Stock(string companyxid)
        {
            var stock = new Dictionary<string, double>(StringComparer.OrdinalIgnoreCase);
            foreach (var s in Db.Table<StockIn>().Where(x => x.Companyxid == companyxid).ToList())
            {
                string name = ItemName(s.Description2);
                stock[name] = stock.GetValueOrDefault(name) + s.Qty;
            }
            foreach (var l in Db.Table<SaleLine>().Where(x => x.Companyxid == companyxid).ToList())
            {
                string name = ItemName(l.Description2);
                stock[name] = stock.GetValueOrDefault(name) - l.UnitQty;
            }
            return stock;
        }

        /// <summary>
        /// Every invoice of the company: sales (summary or lines) and pay-later arrangements. Payable is the summary's
        /// total, else the arrangement's, else the lines' sum; a pay-later invoice is paid by what Insertpay booked, any
        /// other sale is paid in full.
        /// </summary>
        public List<Invoice> Invoices(string companyxid)
        {
            var sales = Db.Table<Sale>().Where(x => x.Companyxid == companyxid).OrderBy(x => x.Id).ToList();
            var lines = Db.Table<SaleLine>().Where(x => x.Companyxid == companyxid).OrderBy(x => x.Id).ToList();
            var arrangements = Db.Table<Arrangement>().Where(x => x.Companyxid == companyxid).OrderBy(x => x.Id).ToList();
            var payments = Db.Table<Payment>().Where(x => x.Companyxid == companyxid).ToList();
            var numbers = lines.Select(x => x.Invoiceno).Concat(sales.Select(x => x.Invoiceno)).Concat(arrangements.Select(x => x.Invoiceno)).Distinct();
            var result = new List<Invoice>();
            foreach (string number in numbers)
            {
                var sale = sales.FirstOrDefault(x => x.Invoiceno == number);
                var own = lines.Where(x => x.Invoiceno == number).ToList();
                var arrangement = arrangements.FirstOrDefault(x => x.Invoiceno == number);
                double payable = sale != null && sale.TotalPayable > 0 ? sale.TotalPayable
                    : arrangement != null && arrangement.TotalPayable > 0 ? arrangement.TotalPayable
                    : own.Sum(x => x.UnitTotal);
                string client = new[] { arrangement?.Clientname, own.FirstOrDefault()?.Clientname }.FirstOrDefault(x => !string.IsNullOrWhiteSpace(x));
                result.Add(new Invoice
                {
                    Companyxid = companyxid,
                    Invoiceno = number,
                    Clientname = client ?? General,
                    Users = sale?.Users ?? own.FirstOrDefault()?.Users ?? arrangement?.Users ?? "",
                    Ddate = own.FirstOrDefault()?.Ddate ?? sale?.Ddate ?? arrangement?.Ddate ?? Today,
                    Payable = payable,
                    Paid = arrangement == null ? payable : payments.Where(x => x.Invoiceno == number).Sum(x => x.Amount),
                    Mode = arrangement == null ? "Cash" : "Pay later",
                    Status = string.IsNullOrEmpty(sale?.Status) ? "Open" : sale.Status,
                    IsSale = sale != null || own.Count > 0,
                    Lines = own,
                });
            }
            return result.OrderBy(x => x.Ddate, StringComparer.Ordinal).ToList();
        }

        public List<Invoice> SalesBetween(string companyxid, string start, string end)
        {
            string from = string.IsNullOrWhiteSpace(start) ? "0000-00-00" : Day(start);
            string to = string.IsNullOrWhiteSpace(end) ? "9999-99-99" : Day(end);
            return Invoices(companyxid).Where(x => x.IsSale && string.CompareOrdinal(x.Ddate, from) >= 0 && string.CompareOrdinal(x.Ddate, to) <= 0).ToList();
        }

        /// <summary>Each customer of the company (registered, or named on an invoice) with the opening balance and invoices.</summary>
        public List<(string Id, string Name, double Opening, List<Invoice> Invoices)> Accounts(string companyxid)
        {
            var invoices = Invoices(companyxid);
            var customers = Db.Table<Customer>().Where(x => x.Companyxid == companyxid).OrderBy(x => x.Id).ToList();
            var names = customers.Select(x => x.CustomerName).Concat(invoices.Select(x => x.Clientname)).Distinct(StringComparer.OrdinalIgnoreCase);
            return names.Select(name =>
            {
                var customer = customers.FirstOrDefault(x => Same(x.CustomerName, name));
                return (customer?.CustomerId ?? "", customer?.CustomerName ?? name, customer?.RunningBalance ?? 0, invoices.Where(x => Same(x.Clientname, name)).ToList());
            }).ToList();
        }

        // ---- seed ----

        /// <summary>Loads the seed file (company, users, items with stock, customers) into an empty data file.</summary>
        public void Seed(string path)
        {
            if (Db.Table<Company>().Count() > 0)
            {
                return;
            }
            if (!File.Exists(path))
            {
                throw new FileNotFoundException("Seed file not found: " + path, path);
            }
            var root = JsonNode.Parse(File.ReadAllText(path)).AsObject();
            var company = Fields.FromJson(root["company"].AsObject());
            string cid = company["companyxid"];
            Db.RunInTransaction(() =>
            {
                Db.Insert(new Company
                {
                    Companyxid = cid,
                    Companyx = company["companyx"],
                    Address = company["address"],
                    Telephone = company["telephone"],
                    Email = company["email"],
                    Status = "Active",
                });
                foreach (var u in Records(root["users"]))
                {
                    Db.Insert(new User { Companyxid = cid, Username = u["users"], Password = u["password"], Companyxgroup = "Group", Fileno = "File" });
                }
                foreach (var i in Records(root["items"]))
                {
                    Db.Insert(new Item
                    {
                        Companyxid = cid,
                        Description = i["description"],
                        Description2 = i["description2"],
                        Barcode = i["barcode"],
                        Price = Num(i["price"]),
                        CostPrice = Num(i["costprice"]),
                        MergeCode = "",
                    });
                    Db.Insert(new StockIn { Companyxid = cid, Description2 = i["description2"], Qty = Num(i["qty"]), Invoiceno = "OPENING-STOCK", Ddate = Today, Users = "seed" });
                }
                foreach (var c in Records(root["customers"]))
                {
                    Db.Insert(Customer.From(cid, c));
                }
            });
        }
    }
}

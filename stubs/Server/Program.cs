// Stand-in for the company's web server that miraVan calls (its *.ashx / *.asmx endpoints): the paths, parameters and
// answers that the app's callers use, backed by the SQLite file of Store.cs. Start: --urls URL [--data FILE] [--seed FILE].
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace miraVanServer
{
    public static class Program
    {
        static readonly JsonSerializerOptions Json = new JsonSerializerOptions { PropertyNamingPolicy = null, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public static void Main(string[] args) => Create(args).Run();

        /// <summary>The built app, not started: --urls where it listens, --data its SQLite file (default server.db3 in
        /// the current directory), --seed the file loaded into an empty data file (default seed.json beside the program).</summary>
        public static WebApplication Create(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
            string data = Path.GetFullPath(builder.Configuration["data"] ?? "server.db3");
            string seed = builder.Configuration["seed"] ?? Path.Combine(AppContext.BaseDirectory, "seed.json");
            builder.Services.AddSingleton(_ => new Store(data));
            var app = builder.Build();
            var store = app.Services.GetRequiredService<Store>();
            store.Seed(seed);
            Map(app, store);
            return app;
        }

        static string Q(HttpRequest r, string name) => r.Query[name].ToString().Trim();

        static IResult Done(string message) => Results.Json(new { status = "success", message }, Json);

        static IResult Fail(int code, string message) => Results.Json(new { status = "error", message }, Json, statusCode: code);

        static IResult List(IEnumerable<string> values) => Results.Json(values.Select(v => v ?? "").ToList(), Json);

        static void Map(WebApplication app, Store store)
        {
            var db = store.Db;

            // Runs one request's work on the store, one request at a time; a bad body answers 400.
            IResult Locked(Func<IResult> work)
            {
                lock (store)
                {
                    try
                    {
                        return work();
                    }
                    catch (JsonException e)
                    {
                        return Fail(400, e.Message);
                    }
                }
            }

            async Task<IResult> Posted(HttpRequest r, Func<List<Fields>, IResult> work)
            {
                List<Fields> rows;
                try
                {
                    rows = await Fields.ReadAsync(r);
                }
                catch (Exception e) when (e is JsonException or InvalidOperationException or InvalidDataException)
                {
                    return Fail(400, "Unreadable body: " + e.Message);
                }
                return rows.Count == 0 ? Fail(400, "No record in the body.") : Locked(() => work(rows));
            }

            // ---- company and users ----

            app.MapGet("/Login1.ashx", (HttpRequest r) => Locked(() =>
            {
                var company = store.FindCompany(Q(r, "term1"));
                var user = company == null ? null : store.FindUser(company.Companyxid, Q(r, "term2"));
                if (user == null || user.Password != Q(r, "term3"))
                {
                    return Results.Json(new string[0], Json, statusCode: StatusCodes.Status401Unauthorized);
                }
                return List(new[]
                {
                    company.Companyxid, company.Companyx, user.Username, user.Password, company.Address,
                    company.Email, company.Telephone, company.Status, company.Email,
                });
            }));

            app.MapGet("/update_companyinfo_mobile.ashx", (HttpRequest r) => Locked(() =>
            {
                var company = store.FindCompany(Q(r, "companyxid"));
                if (company == null)
                {
                    return Fail(404, "Unknown company.");
                }
                company.Address = Q(r, "address");
                company.Telephone = Q(r, "telephone");
                company.Companyx = Q(r, "companyx");
                company.Email = Q(r, "email");
                db.Update(company);
                return Done("Company updated.");
            }));

            app.MapGet("/add_new_user.ashx", (HttpRequest r) => Locked(() =>
            {
                var company = store.FindCompany(Q(r, "companyxid"));
                if (company == null)
                {
                    return Fail(404, "Unknown company.");
                }
                if (Q(r, "username") == "" || Q(r, "password") == "")
                {
                    return Fail(400, "A user name and a password are needed.");
                }
                if (store.FindUser(company.Companyxid, Q(r, "username")) != null)
                {
                    return Fail(409, "That user name is taken.");
                }
                db.Insert(new User
                {
                    Companyxid = company.Companyxid,
                    Username = Q(r, "username"),
                    Password = Q(r, "password"),
                    Companyxgroup = Q(r, "companyxgroup"),
                    Fileno = Q(r, "fileno"),
                });
                return Done("User added.");
            }));

            app.MapGet("/ChangePasswordHandler.ashx", (HttpRequest r) => Locked(() =>
            {
                var company = store.FindCompany(Q(r, "companyid"));
                var user = company == null ? null : store.FindUser(company.Companyxid, Q(r, "username"));
                if (user == null)
                {
                    return Fail(200, "Unknown company or user.");
                }
                if (user.Password != Q(r, "oldpassword"))
                {
                    return Fail(200, "The old password is not correct.");
                }
                if (Q(r, "newpassword") == "")
                {
                    return Fail(200, "The new password is empty.");
                }
                user.Password = Q(r, "newpassword");
                db.Update(user);
                return Done("Password changed.");
            }));

            // The expiry check stays in force: the account is always answered as expired.
            app.MapGet("/CheckCompanyExpiry.ashx", () => Results.Json(new { expiry = true, message = "This account has expired." }, Json));

            app.MapGet("/access_control.ashx", (HttpRequest r) => Locked(() =>
            {
                var company = store.FindCompany(Q(r, "term1"));
                var user = company == null ? null : store.FindUser(company.Companyxid, Q(r, "term2"));
                return List(user == null ? new string[0] : new[] { user.Username });
            }));

            // ---- sales ----

            IResult AddSaleLines(List<Fields> rows)
            {
                if (rows.Any(f => f["companyxid"] == "" || f["invoiceno"] == ""))
                {
                    return Fail(400, "companyxid and invoiceno are needed.");
                }
                foreach (var f in rows)
                {
                    db.Insert(new SaleLine
                    {
                        Companyxid = f["companyxid"],
                        Invoiceno = f["invoiceno"],
                        Description2 = f["description2"] != "" ? f["description2"] : f["description"],
                        RawName = f["rawname"],
                        UnitPrice = Store.Num(f["unitprice"]),
                        UnitQty = Store.Num(f["unitqty"]),
                        UnitTotal = Store.Num(f["unittotal"]),
                        TotalPayable = Store.Num(f["totalpayable"]),
                        Ddate = Store.Day(f["ddate"]),
                        Users = f["users"],
                        Clientname = f["clientname"] != "" ? f["clientname"] : Store.General,
                        Companyx = f["companyx"],
                    });
                }
                return Done(rows.Count + " line(s) stored.");
            }

            // The sale's summary: one per invoice (a repeat updates it). A held sale of that invoice is no longer held.
            IResult AddSales(List<Fields> rows)
            {
                if (rows.Any(f => f["companyxid"] == "" || f["invoiceno"] == ""))
                {
                    return Fail(400, "companyxid and invoiceno are needed.");
                }
                foreach (var f in rows)
                {
                    string cid = f["companyxid"], number = f["invoiceno"];
                    var sale = db.Table<Sale>().Where(x => x.Companyxid == cid && x.Invoiceno == number).FirstOrDefault()
                        ?? new Sale { Companyxid = cid, Invoiceno = number, Ddate = Store.Today, Status = "" };
                    sale.Users = f["users"];
                    sale.TotalPayable = Store.Num(f["totalpayable"]);
                    store.Save(sale, sale.Id);
                    db.Execute("DELETE FROM SavedLine WHERE Companyxid = ? AND Invoiceno = ?", cid, number);
                }
                return Done("Sale stored.");
            }

            app.MapPost("/salesinsert2026.ashx", (HttpRequest r) => Posted(r, AddSaleLines));
            app.MapPost("/salesinsert2022.asmx/Addsales", (HttpRequest r) => Posted(r, AddSaleLines));
            app.MapPost("/insertsales.asmx/Insertsales", (HttpRequest r) => Posted(r, AddSales));
            app.MapGet("/add_sales.ashx", (HttpRequest r) => Locked(() => AddSales(new List<Fields>
            {
                Fields.FromPairs(r.Query.Select(p => new KeyValuePair<string, string>(p.Key, p.Value.ToString()))),
            })));

            // Rows of 10: [0] client, [1] user, [2] company id, [3] payable, [4] payment mode, [5] invoice no, [6] paid,
            // [7] balance, [8] status, [9] date.
            static IEnumerable<string> SaleRow(Invoice x) => new[]
            {
                x.Clientname, x.Users, x.Companyxid, Store.Money(x.Payable), x.Mode, x.Invoiceno,
                Store.Money(x.Paid), Store.Money(x.Balance), x.Status, x.Ddate,
            };

            app.MapGet("/listsales.ashx", (HttpRequest r) => Locked(() =>
                List(store.SalesBetween(Q(r, "term1"), Q(r, "startDate"), Q(r, "endDate")).SelectMany(SaleRow))));
            app.MapGet("/listsales_search.ashx", (HttpRequest r) => Locked(() =>
                List(store.SalesBetween(Q(r, "term1"), Q(r, "startDate"), Q(r, "endDate")).SelectMany(SaleRow))));

            // Rows of 3: [item, qty, total] per item sold in the period, then "SALES COUNT" and "GRAND TOTAL".
            app.MapGet("/listsales_endsales.ashx", (HttpRequest r) => Locked(() =>
            {
                var sales = store.SalesBetween(Q(r, "term1"), Q(r, "startDate"), Q(r, "endDate"));
                var items = sales.SelectMany(x => x.Lines).GroupBy(l => Store.ItemName(l.Description2), StringComparer.OrdinalIgnoreCase)
                    .Select(g => new { Name = g.Key, Qty = g.Sum(l => l.UnitQty), Total = g.Sum(l => l.UnitTotal) }).ToList();
                var values = items.SelectMany(i => new[] { i.Name, Store.Qty(i.Qty), Store.Money(i.Total) }).ToList();
                values.AddRange(new[] { "SALES COUNT", "", sales.Count.ToString() });
                values.AddRange(new[] { "GRAND TOTAL", "", Store.Money(items.Sum(i => i.Total)) });
                return List(values);
            }));

            // Marks the sales of that day (M/d/yyyy) as ended.
            app.MapGet("/end_sales.ashx", (HttpRequest r) => Locked(() =>
            {
                string cid = Q(r, "term1"), day = Store.Day(Q(r, "term2"));
                var sales = store.Invoices(cid).Where(x => x.IsSale && x.Ddate == day).ToList();
                foreach (var x in sales)
                {
                    var sale = db.Table<Sale>().Where(s => s.Companyxid == cid && s.Invoiceno == x.Invoiceno).FirstOrDefault()
                        ?? new Sale { Companyxid = cid, Invoiceno = x.Invoiceno, Users = x.Users, Ddate = x.Ddate };
                    sale.Status = "Ended";
                    store.Save(sale, sale.Id);
                }
                return Done(sales.Count + " sale(s) of " + day + " ended.");
            }));

            // Rows of 12 per line: [0] line id, [1] company id, [2] client, [3] item, [4] unit price, [5] qty, [6] line total,
            // [7] invoice no, [8] user, [9] payment mode, [10] status, [11] date.
            app.MapGet("/listsales_recall.ashx", (HttpRequest r) => Locked(() =>
            {
                var sale = store.Invoices(Q(r, "term1")).FirstOrDefault(x => x.IsSale && x.Invoiceno == Q(r, "term2"));
                return List(sale == null ? new string[0] : sale.Lines.SelectMany(l => new[]
                {
                    l.Id.ToString(), l.Companyxid, sale.Clientname, l.Description2, Store.Money(l.UnitPrice), Store.Qty(l.UnitQty),
                    Store.Money(l.UnitTotal), sale.Invoiceno, l.Users, sale.Mode, sale.Status, l.Ddate,
                }));
            }));

            app.MapGet("/delete_sales.ashx", (HttpRequest r) => Locked(() =>
            {
                string cid = Q(r, "term1"), number = Q(r, "term2");
                int n = 0;
                foreach (string table in new[] { "Sale", "SaleLine", "Arrangement", "Payment" })
                {
                    n += db.Execute("DELETE FROM " + table + " WHERE Companyxid = ? AND Invoiceno = ?", cid, number);
                }
                return n == 0 ? Fail(404, "No such sale.") : Done("Sale deleted.");
            }));

            // ---- held ("saved") sales ----

            app.MapPost("/salesinsert2022_save.ashx", (HttpRequest r) => Posted(r, rows =>
            {
                if (rows.Any(f => f["companyxid"] == "" || f["invoiceno"] == ""))
                {
                    return Fail(400, "companyxid and invoiceno are needed.");
                }
                foreach (var f in rows)
                {
                    db.Insert(new SavedLine
                    {
                        Companyxid = f["companyxid"],
                        Invoiceno = f["invoiceno"],
                        Description2 = f["description2"] != "" ? f["description2"] : f["description"],
                        UnitPrice = Store.Num(f["unitprice"]),
                        UnitQty = Store.Num(f["unitqty"]),
                        UnitTotal = Store.Num(f["unittotal"]),
                        TotalPayable = Store.Num(f["totalpayable"]),
                        Ddate = Store.Day(f["ddate"]),
                        Users = f["users"],
                        Clientname = f["clientname"] != "" ? f["clientname"] : Store.General,
                        Companyx = f["companyx"],
                    });
                }
                return Done(rows.Count + " line(s) saved.");
            }));

            // One record per held invoice: objects for ?companyxid=, rows of 10 (as listsales) for ?term1=.
            app.MapGet("/list_save.ashx", (HttpRequest r) => Locked(() =>
            {
                bool rows = r.Query.ContainsKey("term1");
                string cid = rows ? Q(r, "term1") : Q(r, "companyxid");
                var held = db.Table<SavedLine>().Where(x => x.Companyxid == cid).OrderBy(x => x.Id).ToList()
                    .GroupBy(x => x.Invoiceno)
                    .Select(g =>
                    {
                        double total = g.Sum(x => x.UnitTotal) > 0 ? g.Sum(x => x.UnitTotal) : g.Max(x => x.TotalPayable);
                        return new Invoice
                        {
                            Companyxid = cid, Invoiceno = g.Key, Clientname = g.First().Clientname, Users = g.First().Users, Ddate = g.First().Ddate,
                            Payable = total, Paid = total, Mode = "Save", Status = "Saved",
                        };
                    }).ToList();
                if (rows)
                {
                    return List(held.SelectMany(SaleRow));
                }
                return Results.Json(held.Select(x => new
                {
                    Companyxid = x.Companyxid, Clientname = x.Clientname, Users = x.Users, Invoiceno = x.Invoiceno,
                    Ddate = x.Ddate, Totalpayable = Store.Money(x.Payable), PaymentType = x.Mode,
                }), Json);
            }));

            app.MapGet("/delete_sales_save.ashx", (HttpRequest r) => Locked(() =>
            {
                int n = db.Execute("DELETE FROM SavedLine WHERE Companyxid = ?", Q(r, "companyxid"));
                return Done(n + " saved line(s) deleted.");
            }));

            // ---- pay later ----

            app.MapPost("/update_arrangement.asmx/updatearrangement", (HttpRequest r) => Posted(r, rows =>
            {
                if (rows.Any(f => f["companyxid"] == "" || f["invoiceno"] == ""))
                {
                    return Fail(400, "companyxid and invoiceno are needed.");
                }
                foreach (var f in rows)
                {
                    string cid = f["companyxid"], number = f["invoiceno"];
                    var a = db.Table<Arrangement>().Where(x => x.Companyxid == cid && x.Invoiceno == number).FirstOrDefault()
                        ?? new Arrangement { Companyxid = cid, Invoiceno = number, Ddate = Store.Today };
                    a.Users = f["users"];
                    a.Clientname = f["clientname"] != "" ? f["clientname"] : Store.General;
                    a.TotalPaid = Store.Num(f["totalpaid"]);
                    a.TotalPayable = Store.Num(f["totalpayable"]);
                    a.Pending = true;
                    store.Save(a, a.Id);
                }
                return Done("Arrangement stored.");
            }));

            // Books the amount paid of the user's pending arrangements as their invoices' payments.
            app.MapPost("/insert_into_payment_from_arrangement.asmx/Insertpay", (HttpRequest r) => Posted(r, rows =>
            {
                int n = 0;
                foreach (var f in rows)
                {
                    string cid = f["companyxid"], users = f["users"];
                    var pending = db.Table<Arrangement>().Where(x => x.Companyxid == cid && x.Pending).ToList()
                        .Where(x => users == "" || Store.Same(x.Users, users));
                    foreach (var a in pending)
                    {
                        var p = db.Table<Payment>().Where(x => x.Companyxid == cid && x.Invoiceno == a.Invoiceno).FirstOrDefault()
                            ?? new Payment { Companyxid = cid, Invoiceno = a.Invoiceno };
                        p.Users = a.Users;
                        p.Amount = a.TotalPaid;
                        p.Ddate = Store.Today;
                        store.Save(p, p.Id);
                        a.Pending = false;
                        db.Update(a);
                        n++;
                    }
                }
                return Done(n + " payment(s) booked.");
            }));

            // ---- customers and balances ----

            app.MapPost("/insert_customer.asmx/Addcustomer", (HttpRequest r) => Posted(r, rows =>
            {
                if (rows.Any(f => f["companyxid"] == "" || f["clientname"] == ""))
                {
                    return Fail(400, "companyxid and customer_name are needed.");
                }
                foreach (var f in rows)
                {
                    string cid = f["companyxid"];
                    if (db.Table<Customer>().Where(x => x.Companyxid == cid).ToList().Any(x => Store.Same(x.CustomerName, f["clientname"])))
                    {
                        return Fail(409, "A customer of that name exists.");
                    }
                    db.Insert(Customer.From(cid, f));
                }
                return Done("Customer added.");
            }));

            // Rows of 3: [customer id, name, balance] per registered customer.
            app.MapGet("/customer_list.ashx", (HttpRequest r) => Locked(() =>
            {
                string cid = Q(r, "term");
                var customers = db.Table<Customer>().Where(x => x.Companyxid == cid).ToList();
                return List(store.Accounts(cid).Where(a => customers.Any(c => Store.Same(c.CustomerName, a.Name)))
                    .SelectMany(a => new[] { a.Id, a.Name, Store.Money(a.Opening + a.Invoices.Sum(x => x.Balance)) }));
            }));

            // Rows of 6 per customer: [0] id, [1] name, [2] invoice count, [3] paid, [4] payable, [5] balance.
            app.MapGet("/Payment.ashx", (HttpRequest r) => Locked(() =>
                List(store.Accounts(Q(r, "term1")).SelectMany(a =>
                {
                    double payable = a.Opening + a.Invoices.Sum(x => x.Payable), paid = a.Invoices.Sum(x => x.Paid);
                    return new[] { a.Id, a.Name, a.Invoices.Count.ToString(), Store.Money(paid), Store.Money(payable), Store.Money(payable - paid) };
                }))));

            // Rows of 6 per invoice of the customer: [0] name, [1] payable, [2] date, [3] invoice no, [4] paid, [5] balance;
            // an opening balance comes first as invoice "Opening balance".
            app.MapGet("/Payment_clientname.ashx", (HttpRequest r) => Locked(() =>
            {
                var account = store.Accounts(Q(r, "term1")).FirstOrDefault(a => Store.Same(a.Name, Q(r, "term2")));
                var values = new List<string>();
                if (account.Name != null && account.Opening != 0)
                {
                    values.AddRange(new[] { account.Name, Store.Money(account.Opening), "", "Opening balance", "0.00", Store.Money(account.Opening) });
                }
                foreach (var x in account.Invoices ?? new List<Invoice>())
                {
                    values.AddRange(new[] { x.Clientname, Store.Money(x.Payable), x.Ddate, x.Invoiceno, Store.Money(x.Paid), Store.Money(x.Balance) });
                }
                return List(values);
            }));

            // ---- inventory ----

            // Stock received: creates the item or updates its details, and adds the quantity. insert_inventory2 adds a
            // bundle ("cooked") item made from raw_name.
            IResult AddStock(List<Fields> rows, bool cooked)
            {
                if (rows.Any(f => f["companyxid"] == "" || f["description2"] == ""))
                {
                    return Fail(400, "companyxid and description2 are needed.");
                }
                foreach (var f in rows)
                {
                    string cid = f["companyxid"], name = Store.ItemName(f["description2"]);
                    string barcode = f["barcode"] == "Barcode" ? "" : f["barcode"];
                    var item = store.FindItem(cid, name) ?? new Item { Companyxid = cid, Description2 = name, MergeCode = "" };
                    item.Description = f["description"] != "" ? f["description"] : item.Description;
                    item.Barcode = barcode != "" ? barcode : item.Barcode;
                    item.Price = Store.IsNum(f["price"]) ? Store.Num(f["price"]) : item.Price;
                    item.CostPrice = Store.IsNum(f["costprice"]) ? Store.Num(f["costprice"]) : item.CostPrice;
                    if (cooked)
                    {
                        item.RawType = "cooked";
                        item.RawName = f["rawname"];
                        item.MergeCode = f["mergecode"];
                    }
                    store.Save(item, item.Id);
                    db.Insert(new StockIn
                    {
                        Companyxid = cid,
                        Description2 = name,
                        Qty = Store.Num(f["unitqty"]),
                        Invoiceno = f["invoiceno"],
                        Ddate = Store.Day(f["ddate"]),
                        Users = f["users"],
                    });
                }
                return Done(rows.Count + " item(s) received.");
            }

            app.MapPost("/insert_inventory.asmx/Addcustomer", (HttpRequest r) => Posted(r, rows => AddStock(rows, false)));
            app.MapPost("/insert_inventory2.asmx/Addcustomer", (HttpRequest r) => Posted(r, rows => AddStock(rows, true)));

            app.MapGet("/getlist.ashx", (HttpRequest r) => Locked(() =>
            {
                string cid = Q(r, "companyxid");
                var stock = store.Stock(cid);
                return Results.Json(store.Items(cid).Select(i => new
                {
                    id = i.Id,
                    sn = i.Id,
                    description = i.Description ?? "",
                    description2 = i.Description2,
                    unityqty = (int)Math.Round(stock.GetValueOrDefault(i.Description2)),
                    officer = Store.Money(i.Price),
                    barcode = i.Barcode ?? "",
                    raw_type = i.RawType ?? "",
                    merge_code = i.MergeCode ?? "",
                }), Json);
            }));

            // Rows of 4: [description2, cost price, price, barcode] of every item whose name has the text or whose
            // barcode is it (the callers send no company id).
            app.MapGet("/searchinventory.ashx", (HttpRequest r) => Locked(() =>
            {
                string text = Q(r, "term1");
                return List(db.Table<Item>().OrderBy(i => i.Id).ToList()
                    .Where(i => (i.Description2 ?? "").Contains(text, StringComparison.OrdinalIgnoreCase) || Store.Same(i.Barcode, text))
                    .SelectMany(i => new[] { i.Description2, Store.Money(i.CostPrice), Store.Money(i.Price), i.Barcode }));
            }));

            // Rows of 5: [sn, description2, qty, selling price, cost price].
            app.MapGet("/Stock_List.ashx", (HttpRequest r) => Locked(() =>
            {
                var stock = store.Stock(Q(r, "term1"));
                return List(store.Items(Q(r, "term1")).SelectMany(i => new[]
                {
                    i.Id.ToString(), i.Description2, Store.Qty(stock.GetValueOrDefault(i.Description2)), Store.Money(i.Price), Store.Money(i.CostPrice),
                }));
            }));

            // Rows of 3: [sn, description2, qty] of the items whose name has the text.
            app.MapGet("/Stock_List_Search.ashx", (HttpRequest r) => Locked(() =>
            {
                var stock = store.Stock(Q(r, "term1"));
                return List(store.Items(Q(r, "term1")).Where(i => i.Description2.Contains(Q(r, "term2"), StringComparison.OrdinalIgnoreCase))
                    .SelectMany(i => new[] { i.Id.ToString(), i.Description2, Store.Qty(stock.GetValueOrDefault(i.Description2)) }));
            }));

            // Rows of 4: [invoice no, description2, date, qty] of each sold line of the item (term1 item, term2 company).
            app.MapGet("/inventory_sales.ashx", (HttpRequest r) => Locked(() =>
            {
                string cid = Q(r, "term2"), name = Store.ItemName(Q(r, "term1"));
                return List(db.Table<SaleLine>().Where(x => x.Companyxid == cid).OrderBy(x => x.Id).ToList()
                    .Where(l => Store.Same(Store.ItemName(l.Description2), name))
                    .SelectMany(l => new[] { l.Invoiceno, l.Description2, l.Ddate, Store.Qty(l.UnitQty) }));
            }));

            // Deletes the stock received or sold (inventory_sales.ashx's lines) under that invoice number.
            app.MapGet("/delete_inventory.ashx", (HttpRequest r) => Locked(() =>
            {
                int n = db.Execute("DELETE FROM StockIn WHERE Companyxid = ? AND Invoiceno = ?", Q(r, "term1"), Q(r, "term2"))
                    + db.Execute("DELETE FROM SaleLine WHERE Companyxid = ? AND Invoiceno = ?", Q(r, "term1"), Q(r, "term2"));
                return n == 0 ? Fail(404, "No stock was received under that invoice.") : Done(n + " stock line(s) deleted.");
            }));

            app.MapGet("/update_sellingprice.ashx", (HttpRequest r) => Locked(() =>
            {
                var item = store.FindItem(Q(r, "term1"), Q(r, "term2"));
                if (item == null)
                {
                    return Fail(404, "No such item.");
                }
                if (!Store.IsNum(Q(r, "term3")))
                {
                    return Fail(400, "The price is not a number.");
                }
                item.Price = Store.Num(Q(r, "term3"));
                db.Update(item);
                return Done("Price updated.");
            }));

            // Renames the item, and its stock and sold lines with it.
            app.MapGet("/edit_itemname.ashx", (HttpRequest r) => Locked(() =>
            {
                string cid = Q(r, "term1"), name = Q(r, "term3");
                var item = store.FindItem(cid, Q(r, "term2"));
                if (item == null)
                {
                    return Fail(404, "No such item.");
                }
                if (name == "")
                {
                    return Fail(400, "The new name is empty.");
                }
                if (store.FindItem(cid, name) is Item other && other.Id != item.Id)
                {
                    return Fail(409, "An item of that name exists.");
                }
                string old = item.Description2;
                foreach (var s in db.Table<StockIn>().Where(x => x.Companyxid == cid).ToList().Where(x => Store.Same(Store.ItemName(x.Description2), old)))
                {
                    s.Description2 = name;
                    db.Update(s);
                }
                foreach (var l in db.Table<SaleLine>().Where(x => x.Companyxid == cid).ToList().Where(x => Store.Same(Store.ItemName(x.Description2), old)))
                {
                    l.Description2 = name;
                    db.Update(l);
                }
                item.Description2 = name;
                db.Update(item);
                return Done("Item renamed.");
            }));

            app.MapGet("/delete_inventory_mobile.ashx", (HttpRequest r) => Locked(() =>
            {
                var item = store.FindItem(Q(r, "companyxid"), Q(r, "description2"));
                if (item == null)
                {
                    return Fail(404, "No such item.");
                }
                db.Delete(item);
                db.Execute("DELETE FROM StockIn WHERE Companyxid = ? AND Description2 = ?", item.Companyxid, item.Description2);
                return Done("Item deleted.");
            }));

            // Multipart companyxid, description2, image: stores the image and answers {"image_url": a data: URL of it}.
            app.MapPost("/uploadinventoryimage.ashx", async (HttpRequest r) =>
            {
                if (!r.HasFormContentType)
                {
                    return Results.Json(new { message = "A multipart form is needed." }, Json, statusCode: 400);
                }
                var form = await r.ReadFormAsync();
                var file = form.Files["image"];
                if (file == null || file.Length == 0)
                {
                    return Results.Json(new { message = "No image in the form." }, Json, statusCode: 400);
                }
                var bytes = new MemoryStream();
                await file.CopyToAsync(bytes);
                string type = string.IsNullOrEmpty(file.ContentType) ? "application/octet-stream" : file.ContentType;
                return Locked(() =>
                {
                    var item = store.FindItem(form["companyxid"].ToString().Trim(), form["description2"].ToString().Trim());
                    if (item == null)
                    {
                        return Results.Json(new { message = "No such item." }, Json, statusCode: 404);
                    }
                    item.Image = bytes.ToArray();
                    item.ImageType = type;
                    db.Update(item);
                    return Results.Json(new { image_url = "data:" + type + ";base64," + Convert.ToBase64String(item.Image) }, Json);
                });
            });

            // Objects {Description2, MergeCode, CookedQty, RawName} of the company's bundle items; a merge_code keeps
            // those of that code or made from the raw item of that code.
            app.MapGet("/list_bundle.ashx", (HttpRequest r) => Locked(() =>
            {
                string cid = Q(r, "companyxid"), code = Q(r, "merge_code");
                var items = store.Items(cid);
                var stock = store.Stock(cid);
                return Results.Json(items.Where(i => i.RawType == "cooked")
                    .Where(i => code == "" || i.MergeCode == code || items.Any(raw => raw.MergeCode == code && Store.Same(raw.Description2, i.RawName)))
                    .Select(i => new
                    {
                        Description2 = i.Description2,
                        MergeCode = i.MergeCode ?? "",
                        CookedQty = Store.Qty(stock.GetValueOrDefault(i.Description2)),
                        RawName = i.RawName ?? "",
                    }), Json);
            }));
        }
    }
}

// Stand-in for the app's REST server (not available here): the endpoints the app calls, on data
// kept in memory and seeded from seed.json (setting "Seed" moves it); mails are written as files
// into the folder in setting "Outbox" (default: outbox beside the program).
using System.Text;
using System.Text.Json;

namespace ObreLiaService
{
    public class Event { public string EventId { get; set; } public string Name { get; set; } public int HabeasData { get; set; } public bool Evlano { get; set; } public bool TakePhoto { get; set; } }

    public class User { public string SystemUser { get; set; } public string Password { get; set; } public List<string> Events { get; set; } = new(); }

    public class Person
    {
        public int PersonId { get; set; }
        public string EventId { get; set; }
        public string DocumentType { get; set; }
        public string Identification { get; set; }
        public string Names { get; set; }
        public string Surnames { get; set; }
        public string PersonalEmail { get; set; }
        public string Phone { get; set; }
        public string Company { get; set; }
        public string Field3 { get; set; }
        public bool PrintedStatus { get; set; }
        public byte[] Signature { get; set; }
        public byte[] PhotoID { get; set; }
    }

    public class Product
    {
        public string ProductId { get; set; }
        public string EventId { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
        public string Price { get; set; }
        public string Cuantity { get; set; }
        public string ProductPersonId { get; set; }
    }

    public class PointOfSale { public int PointOfSaleId { get; set; } public string EventId { get; set; } public string Description { get; set; } public int StateId { get; set; } public int CityId { get; set; } }

    public class Delivery { public int ProductPersonId { get; set; } public string ProductId { get; set; } public int PersonId { get; set; } public string EventId { get; set; } }

    public class Store
    {
        public List<Event> Events { get; set; } = new();
        public List<User> Users { get; set; } = new();
        public List<Person> People { get; set; } = new();
        public List<Product> Products { get; set; } = new();
        public List<PointOfSale> PointsOfSale { get; set; } = new();
        public List<Delivery> Deliveries { get; set; } = new();
    }

    public record Reply(int Code, bool IsSuccess = false, string Message = null, int HabeasData = 0, bool Evlano = false, bool TakePhoto = false);

    public record XY(string X, double Y);

    public static class Server
    {
        public static WebApplication Create(params string[] args)
        {
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
            builder.WebHost.UseUrls(builder.Configuration["urls"] ?? "http://localhost:5080");
            builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = null);
            var app = builder.Build();
            var store = JsonSerializer.Deserialize<Store>(File.ReadAllText(app.Configuration["Seed"] ?? Path.Combine(AppContext.BaseDirectory, "seed.json")));
            var outbox = app.Configuration["Outbox"] ?? Path.Combine(AppContext.BaseDirectory, "outbox");
            var api = app.MapGroup("/api");

            api.MapPost("/LoginSystemUser", (string EventId, User login) =>
            {
                lock (store)
                {
                    var ev = store.Events.FirstOrDefault(e => e.EventId == EventId);
                    if (ev == null) return new Reply(5);
                    var user = store.Users.FirstOrDefault(u => u.SystemUser == login.SystemUser && u.Password == login.Password);
                    if (user == null) return new Reply(3);
                    if (!user.Events.Contains(EventId)) return new Reply(4);
                    return new Reply(1, true, ev.Name, ev.HabeasData, ev.Evlano, ev.TakePhoto);
                }
            });

            api.MapGet("/GetPersonByIdentification", (string Identification, string EventId) =>
            {
                lock (store) return Results.Json(FindPerson(store, Identification, EventId));
            });

            api.MapGet("/PointOfSale", (string EventId) =>
            {
                lock (store) return store.PointsOfSale.Where(p => p.EventId == EventId).ToList();
            });

            api.MapGet("/PrintPerson", (string Identification, string EventId) =>
            {
                lock (store)
                {
                    var person = FindPerson(store, Identification, EventId);
                    if (person == null) return new Reply(2);
                    person.PrintedStatus = true;
                    return new Reply(1, true);
                }
            });

            api.MapPost("/AddPersonModel", (string EventId, Person person) =>
            {
                lock (store)
                {
                    if (string.IsNullOrEmpty(person.Identification) || FindPerson(store, person.Identification, EventId) != null) return new Reply(2);
                    person.PersonId = store.People.Select(p => p.PersonId).DefaultIfEmpty().Max() + 1;
                    person.EventId = EventId;
                    person.PrintedStatus = true;
                    store.People.Add(person);
                    return new Reply(1, true);
                }
            });

            api.MapGet("/GetProduct", (string ProductId, int PersonId, string EventId) =>
            {
                lock (store)
                {
                    return store.Products.Where(p => p.EventId == EventId && (ProductId == "0" || p.ProductId == ProductId)
                        && !store.Deliveries.Any(d => d.PersonId == PersonId && d.ProductId == p.ProductId)).ToList();
                }
            });

            api.MapGet("/GetProductPersonByPersonId", (int PersonId, string EventId) =>
            {
                lock (store)
                {
                    return store.Deliveries.Where(d => d.PersonId == PersonId && d.EventId == EventId)
                        .Join(store.Products, d => d.ProductId, p => p.ProductId, (d, p) => new Product
                        {
                            ProductId = p.ProductId, EventId = p.EventId, Code = p.Code, Name = p.Name, Type = p.Type,
                            Price = p.Price, Cuantity = p.Cuantity, ProductPersonId = d.ProductPersonId.ToString(),
                        }).ToList();
                }
            });

            api.MapGet("/AddProductPerson", (string ProductId, int PersonId, string EventId) =>
            {
                lock (store)
                {
                    if (!store.Products.Any(p => p.ProductId == ProductId && p.EventId == EventId)
                        || !store.People.Any(p => p.PersonId == PersonId && p.EventId == EventId)
                        || store.Deliveries.Any(d => d.PersonId == PersonId && d.ProductId == ProductId)) return new Reply(2);
                    store.Deliveries.Add(new Delivery
                    {
                        ProductPersonId = store.Deliveries.Select(d => d.ProductPersonId).DefaultIfEmpty().Max() + 1,
                        ProductId = ProductId, PersonId = PersonId, EventId = EventId,
                    });
                    return new Reply(1, true);
                }
            });

            api.MapGet("/DeleteProductPerson", (int ProductPersonId, string EventId) =>
            {
                lock (store)
                {
                    return store.Deliveries.RemoveAll(d => d.ProductPersonId == ProductPersonId && d.EventId == EventId) > 0
                        ? new Reply(1, true) : new Reply(2);
                }
            });

            api.MapGet("/GetProductPersonReportByEventId", (string EventId) =>
            {
                lock (store) return Report(store, EventId);
            });

            api.MapGet("/SendReportEmail", (string EventId, string Email) =>
            {
                lock (store)
                {
                    var ev = store.Events.FirstOrDefault(e => e.EventId == EventId);
                    if (ev == null || string.IsNullOrEmpty(Email)) return new Reply(2);
                    var mail = new StringBuilder($"To: {Email}\nSubject: Reporte productos y asistencia - {ev.Name}\nDate: {DateTime.Now:R}\n\nTIPO;CANTIDAD\n");
                    foreach (var row in Report(store, EventId)) mail.Append($"{row.X};{row.Y}\n");
                    try
                    {
                        Directory.CreateDirectory(outbox);
                        File.WriteAllText(Path.Combine(outbox, $"{DateTime.Now:yyyyMMddHHmmssfff}-{EventId}.eml"), mail.ToString());
                    }
                    catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
                    {
                        return new Reply(2, false, e.Message);
                    }
                    return new Reply(1, true);
                }
            });

            return app;
        }

        static Person FindPerson(Store store, string identification, string eventId) =>
            store.People.FirstOrDefault(p => p.Identification == identification && p.EventId == eventId);

        /// <summary>Units delivered per product type, then the number of attendees.</summary>
        static List<XY> Report(Store store, string eventId) =>
            store.Deliveries.Where(d => d.EventId == eventId)
                .Join(store.Products, d => d.ProductId, p => p.ProductId, (d, p) => p.Type)
                .GroupBy(type => type).Select(g => new XY(g.Key, g.Count()))
                .Append(new XY("Asistentes", store.People.Count(p => p.EventId == eventId && p.PrintedStatus)))
                .ToList();
    }

    public static class Program
    {
        public static void Main(string[] args) => Server.Create(args).Run();
    }
}

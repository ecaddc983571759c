// Stand-in of the logistics web service: login, shipment lookup, saves and photo uploads over data.json, changes kept in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.Logging;
using Microsoft.Net.Http.Headers;

var app = WebApplication.Create(args);
var data = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json")));
var users = data["users"].AsArray();
var shipments = data["shipments"].AsArray();
var uploads = Path.Combine(app.Environment.ContentRootPath, app.Configuration["uploads"] ?? "uploads");
var tokens = new Dictionary<string, JsonNode>();
var gate = new object();

JsonObject Status(string code, string message) =>
	new JsonObject { ["status"] = new JsonObject { ["results"] = new JsonObject { ["statuscode"] = code, ["message"] = message } } };

IResult Json(JsonObject o) => Results.Text(o.ToJsonString(), "application/json");

List<List<string>> Numbers(JsonNode s) =>
	s["piecenumber"]?.AsArray().Select(a => a.AsArray().Select(n => (string)n).ToList()).ToList() ?? new List<List<string>>();

JsonObject Login(Func<string, string> p)
{
	var u = users.FirstOrDefault(u => string.Equals((string)u["username"], p("username"), StringComparison.OrdinalIgnoreCase) && (string)u["password"] == p("password"));
	if (u == null)
		return Status("1", "Invalid user name or password");
	var token = Guid.NewGuid().ToString("N");
	tokens[token] = u;
	var contact = u["contacts"].DeepClone();
	contact["onlineid"] = token;
	var res = Status("0", "Login successful");
	res["login"] = new JsonObject { ["contacts"] = contact, ["address"] = u["address"].DeepClone() };
	return res;
}

void Save(JsonNode s, bool misdirect, Func<string, string> p)
{
	var nums = Numbers(s);
	var states = (JsonObject)(s["piecestatus"] ??= new JsonObject());
	var images = (JsonObject)(s["images"] ??= new JsonObject());
	string Waybill(string n) => nums.FirstOrDefault(l => l.Contains(n))?[0];
	void Mark(string key, string state)
	{
		foreach (var n in (p(key) ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries))
		{
			var image = n.Contains('.');
			var w = image ? n.Split('_').Select(Waybill).FirstOrDefault(x => x != null) : Waybill(n) ?? n;
			if (image)
			{
				var list = (JsonArray)(images[w ?? "NL"] ??= new JsonArray());
				if (!list.Any(x => (string)x == n))
					list.Add(n);
			}
			if (state != null && w != null)
				states[w] = state;
		}
	}
	Mark("parcelid", misdirect ? "1" : "DL");
	Mark("damage", "DD");
	Mark("notrecieved", "19");
	Mark("labelerror", "LE");
	Mark("imagesdamage", null);
	Mark("imagesmisdirect", null);
	Mark("nolabel", null);
}

JsonObject Handle(Func<string, string> p)
{
	var action = p("action");
	if (action == "login")
		return Login(p);
	if (!tokens.TryGetValue(p("onlineid") ?? "", out var user))
		return Status("1", "Your session has expired, please log in again");
	var refnum = p("refnum");
	var s = string.IsNullOrEmpty(refnum) ? null : shipments.FirstOrDefault(s =>
		(string)s["refnum"] == refnum || (string)s["masterrefnum"] == refnum || Numbers(s).Any(l => l.Contains(refnum)));
	if (s == null)
		return Status("1", "Shipment not found");
	switch (action)
	{
		case "validateshipment":
			var own = (string)s["consignee"]?["account"] == (string)user["address"]["account"];
			var res = Status(own ? "0" : "205", own ? "Shipment found" : "Shipment is not addressed to your account");
			var sh = s.DeepClone();
			sh["pieces"] = Numbers(s).Count.ToString();
			res["shipment"] = sh;
			return res;
		case "saveshipment":
		case "misdirect":
			Save(s, action == "misdirect", p);
			return Status("0", "Shipment saved");
	}
	return Status("1", "Unknown action " + action);
}

app.MapPost("/247secure/jd_mobile_app.html", async (HttpRequest r) =>
{
	var form = r.HasFormContentType ? await r.ReadFormAsync() : null;
	string P(string k) => r.Query.TryGetValue(k, out var v) ? v.ToString() : form?[k].FirstOrDefault();
	lock (gate)
		return Json(Handle(P));
});

app.MapPost("/php/jdship_upload.php", async (HttpRequest r) =>
{
	var stored = 0;
	if (MediaTypeHeaderValue.TryParse(r.ContentType, out var type) && type.Boundary.HasValue)
	{
		var reader = new MultipartReader(HeaderUtilities.RemoveQuotes(type.Boundary).Value, r.Body);
		for (var part = await reader.ReadNextSectionAsync(); part != null; part = await reader.ReadNextSectionAsync())
		{
			if (!ContentDispositionHeaderValue.TryParse(part.ContentDisposition, out var cd))
				continue;
			var name = Path.GetFileName(HeaderUtilities.RemoveQuotes(cd.FileNameStar.HasValue ? cd.FileNameStar : cd.FileName).Value ?? "");
			if (name == "")
				continue;
			Directory.CreateDirectory(uploads);
			using (var file = File.Create(Path.Combine(uploads, name)))
				await part.Body.CopyToAsync(file);
			stored++;
		}
	}
	return Json(stored > 0 ? Status("0", stored + " file(s) stored") : Status("1", "No file received"));
});

app.Logger.LogInformation("Uploads go to {Dir}", uploads);
app.Run();

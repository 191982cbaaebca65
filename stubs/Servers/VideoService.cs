// Stand-in for the medicine video service (GetVideoURL): answers the video address data.json holds for the HPK code in the request.
public static class VideoService
{
    public class VideoRequest
    {
        public string AccessCode { get; set; }
        public List<MedicineDetail> MedicineDetails { get; set; } = new();
    }

    public class MedicineDetail
    {
        public string SearchText { get; set; }
        public string ExternalProductType { get; set; }
    }

    public static void Map(WebApplication app, Data data)
    {
        app.MapPost("/ConnectorSuite.svc/GetVideoURL", async (HttpRequest r) =>
        {
            if (string.IsNullOrEmpty(r.Headers["token"]) || string.IsNullOrEmpty(r.Headers["version"])) return Results.Unauthorized();
            VideoRequest body;
            try { body = await r.ReadFromJsonAsync<VideoRequest>(); }
            catch (Exception) { return Results.BadRequest(); }
            // Only a pharmacy with the Kijksluiter module may ask.
            if (!data.Pharmacies.Any(p => p.AccessCode == body?.AccessCode && p.Modules.Contains("Kijksluiter"))) return Results.StatusCode(403);
            var hpk = body.MedicineDetails.FirstOrDefault(d => d.ExternalProductType == "HPK")?.SearchText;
            var video = data.Videos.FirstOrDefault(v => v.Hpk == hpk);
            // Data is a JSON list of addresses as text; the app strips the brackets and quotes.
            return Results.Json(video == null
                ? new { Data = $"Geen video beschikbaar voor HPK-code {hpk}.", Result = false }
                : new { Data = $"[\"{video.Url}\"]", Result = true });
        });
    }
}

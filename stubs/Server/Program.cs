// Stand-in server for the two services that the library sends to, on 127.0.0.1 (port from --urls):
// POST /2/httpapi stands in for the Amplitude HTTP API, and POST /v1/metrics for an OTLP/HTTP
// collector. It prints what it accepts.
using System.Text.Json;
using Google.Protobuf;

WebApplicationBuilder builder = WebApplication.CreateBuilder(args);
WebApplication app = builder.Build();

app.MapPost("/2/httpapi", (JsonElement batch) =>
{
    if (string.IsNullOrEmpty(Text(batch, "api_key")))
    {
        return Results.BadRequest(new { code = 400, error = "Invalid or missing api_key" });
    }

    if (!batch.TryGetProperty("events", out JsonElement events) || events.ValueKind != JsonValueKind.Array)
    {
        return Results.BadRequest(new { code = 400, error = "Missing events array" });
    }

    foreach (JsonElement item in events.EnumerateArray())
    {
        if (string.IsNullOrEmpty(Text(item, "event_type")))
        {
            return Results.BadRequest(new { code = 400, error = "An event has no event_type" });
        }

        if (string.IsNullOrEmpty(Text(item, "user_id")) && string.IsNullOrEmpty(Text(item, "device_id")))
        {
            return Results.BadRequest(new { code = 400, error = "An event has neither user_id nor device_id" });
        }
    }

    foreach (JsonElement item in events.EnumerateArray())
    {
        Console.WriteLine($"event: {item}");
    }

    return Results.Ok(new { code = 200, events_ingested = events.GetArrayLength() });
});

app.MapPost("/v1/metrics", async (HttpRequest request) =>
{
    // ExportMetricsServiceRequest: resource_metrics (1) > scope_metrics (2) > metrics (2); a
    // metric has its name (1) and a gauge (5) or sum (7), whose data_points (1) hold as_double (4)
    // or as_int (6).
    ByteString
    body = await ByteString.FromStreamAsync(request.Body);

    foreach (ByteString metric in Messages(body, 1).SelectMany(r => Messages(r, 2)).SelectMany(s => Messages(s, 2)))
    {
        string
        name = Messages(metric, 1).Single().ToStringUtf8();

        foreach (ByteString point in Messages(metric, 5).Concat(Messages(metric, 7)).SelectMany(d => Messages(d, 1)))
        {
            foreach ((int field, _, ulong bits) in Fields(point))
            {
                if (field == 4)
                {
                    Console.WriteLine($"metric: {name} = {BitConverter.Int64BitsToDouble((long)bits)}");
                }
                else if (field == 6)
                {
                    Console.WriteLine($"metric: {name} = {(long)bits}");
                }
            }
        }
    }

    return Results.Bytes(Array.Empty<byte>(), "application/x-protobuf");
});

app.Run();

static string
    Text(JsonElement element, string name)
{
    return element.TryGetProperty(name, out JsonElement value) && value.ValueKind == JsonValueKind.String ? value.GetString() : null;
}

// The fields of one protobuf message: a length-delimited one with its bytes, a 64-bit fixed one
// with its bits; others are skipped.
static List<(int Number, ByteString Bytes, ulong Bits)>
    Fields(ByteString message)
{
    List<(int, ByteString, ulong)>
    found = new();
    CodedInputStream
    input = message.CreateCodedInput();

    for (uint tag = input.ReadTag(); tag != 0; tag = input.ReadTag())
    {
        switch (WireFormat.GetTagWireType(tag))
        {
            case WireFormat.WireType.LengthDelimited:
                found.Add((WireFormat.GetTagFieldNumber(tag), input.ReadBytes(), 0));
                break;
            case WireFormat.WireType.Fixed64:
                found.Add((WireFormat.GetTagFieldNumber(tag), null, input.ReadFixed64()));
                break;
            default:
                input.SkipLastField();
                break;
        }
    }

    return found;
}

static IEnumerable<ByteString>
    Messages(ByteString message, int number)
{
    return Fields(message).Where(field => field.Number == number && field.Bytes is not null).Select(field => field.Bytes);
}

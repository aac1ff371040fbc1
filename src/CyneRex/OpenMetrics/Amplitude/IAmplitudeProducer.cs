/*
 * Contract for sending one named event with its property map to Amplitude.
 */
namespace CyneRex.OpenMetrics.Amplitude;

public interface
    IAmplitudeProducer
{
    void
        SendMessage(
            string eventType,
            IReadOnlyDictionary<string, object> eventProperties
        );
}

/// <summary>
/// The twelve levels that MissionAI sets up; MissionAI's task texts are indexed in this order.
/// </summary>
public enum Mission
{
    Mission1,
    Mission2,
    Mission3,
    Mission4,
    Mission5,
    Mission6,
    Mission7,
    Mission8,
    Mission9,
    Mission10,
    Mission11,
    Mission12
}

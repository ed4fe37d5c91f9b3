namespace SolidQueue
{
  public static class SolidQueueTierExtensions
  {
    /// <summary>
    /// Compares the underlying integer values, so any tier declared with a value at or above Professional
    /// also qualifies.
    /// </summary>
    public static bool IsPdmIntegrationAvailable( this SolidQueueTierE tier ) => (int) tier >= (int) SolidQueueTierE.Professional;
  }
}

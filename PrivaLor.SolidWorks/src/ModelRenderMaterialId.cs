namespace PrivaLor.SolidWorks
{
    /// <summary>
    /// Record equality compares Id1 and Id2, so equal pairs match.
    /// </summary>
    public record ModelRenderMaterialId
    {
        public int Id1 { get; }
        public int Id2 { get; }

        /// <summary> For internal use only. </summary>
        internal ModelRenderMaterialId(int id1, int id2)
        {
            Id1 = id1;
            Id2 = id2;
        }
    }
}

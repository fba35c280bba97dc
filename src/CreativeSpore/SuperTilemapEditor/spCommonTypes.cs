namespace CreativeSpore.SuperTilemapEditor
{
    /// <summary>
    /// Filter mode to determine how autotiling rules find neighbor tiles
    /// FrameAffected match tiles depending on the frame (normal autotiling filter mode)
    /// Self match tiles depending on indices (normally used to link one autotile to other autotiles)
    /// GroupAffected match tiles depending on the same group as the current tiles in the autotile (use it to link one autotile to other autotiles)
    /// EmptyCells are used as a wildcard for empty or any tile, if this bit if 1 will affect any empty cell and will behave as any kind of tile if 0 then it is read as a non empty cell and will behave as the empty cells in the autotiling frame
    /// TilemapBounds if this bit is 1, will affect outside tilemap bounds, it will behave as empty cell if no outside bounds are affected by the frame if not, it the tilemap is wrapped to this bounds, it will match its contents on the opposite side (this mode is used on Wang Tilesets)
    /// </summary>
    [System.Flags]
    public enum eAutotilingMode
    {
        /// <summary>
        /// Single-bit flags that combine with |, so Self|Group equals 5. FrameAffected and
        /// GroupAffected in the summary correspond to these members.
        /// </summary>
        Self = 1 << 0,
        Other = 1 << 1,
        Group = 1 << 2,
        EmptyCells = 1 << 3,
        TilemapBounds = 1 << 4,
    }

    /// <summary>
    /// Defines the blend mode of the tile renderer (shaders must support the chosen mode, except AlphaBlending and None that are always available
    /// </summary>
    public enum eBlendMode
    {
        /// <summary>
        /// None is -1 so that AlphaBlending stays 0, which is the default value of this enum.
        /// </summary>
        None = -1,
        AlphaBlending,
        Additive,
        Subtractive,
        Multiply,
        Divide
    }

    /// <summary>
    /// Define the type of collider to use in colliders
    /// </summary>
    public enum eColliderType
    {
        None,
        /// <summary>
        /// The underscore is needed because C# identifiers cannot begin with a digit.
        /// </summary>
        _2D,
        _3D,
    }

    public enum eParameterType
    {
        None,
        Bool,
        Int,
        Float,
        Object,
        String
    }

    /// <summary>
    /// Tile collider type, It can be full or custom by defining a polygon collider or edge collider
    /// </summary>
    public enum eTileCollider
    {
        None,
        Full,
        Polygon
    }

    public enum eTileColorPaintMode
    {
        Tile,
        Vertex
    }

    /// <summary>
    /// Tile flags that define the orientation of the tile in the scene. They are stored in matrix format in the 
    /// </summary>
    [System.Flags]
    public enum eTileFlags
    {
        /// <summary>
        /// Orientation bits combine, so FlipH|FlipV equals 12. Updated occupies the lowest bit,
        /// separate from orientation.
        /// </summary>
        None = 0,
        Updated = 1,
        Rot90 = 2,
        FlipV = 4,
        FlipH = 8,
    }

    public enum e2DColliderType
    {
        EdgeCollider2D,
        PolygonCollider2D
    }

}

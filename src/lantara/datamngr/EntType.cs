/*
 * Explicit codes group entity kinds in bands: 0 for a plain entity, 10–17 for block and object
 * kinds, 20–26 for attribute kinds, and 51–53 for extents and table entries.
 */
namespace lantara.datamngr
{
    public enum EntType
    {
        Entity = 0,
        UnknownObject = 10,
        BlockRef = 11,
        BlockDef = 12,
        BlockRefEmpty = 13,
        DynamicBlock = 14,
        AnonymousBlock = 15,
        /// <summary>
        /// 0x10 is 16, which continues the block band.
        /// </summary>
        AecBlock = 0x10,
        AecObject = 0x11,
        UnknownAttribute = 20,
        BlockAttribute = 0x15,
        ConstantAttribute = 0x16,
        DynamicAttribute = 0x17,
        AecAttribute = 0x18,
        AecParameter = 0x19,
        AecProperty = 0x1a,
        Extents = 0x33,
        AttDefinitionTable = 0x34,
        EmptyAttribute = 0x35
    }
}

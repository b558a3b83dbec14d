/*
 * Names the project's layers and converts them for physics and rendering. The Get...Layer methods
 * return a layer index through LayerMask.NameToLayer, and the Get...LayerMask methods return a
 * bitmask with that layer's bit set through LayerMask.GetMask. GetFurnitureMask builds a combined
 * terrain and structure mask by hand.
 */
using UnityEngine;

public class LayerConst
{
    public const string INTERACTABLE_LAYER = "Interactable";
    public const string TERRAIN_LAYER = "Terrain";
    public const string WATER_LAYER = "Water";
    public const string STRUCTURE_LAYER = "Structure";
    public const string PREVIEW_LAYER = "ModelPreview";
    public const string MAP_LAYER = "Map";


    public static int GetMapLayer()
    {
        return LayerMask.NameToLayer(MAP_LAYER);
    }
    
    public static int GetInteractableLayer()
    {
        return LayerMask.NameToLayer(INTERACTABLE_LAYER);
    }

    public static int GetInteractableLayerMask()
    {
        return LayerMask.GetMask(INTERACTABLE_LAYER);
    }

    public static int GetPreviewLayer()
    {
        return LayerMask.NameToLayer(PREVIEW_LAYER);
    }

    public static int GetPreviewLayerMask()
    {
        return LayerMask.GetMask(PREVIEW_LAYER);
    }

    public static  int GetTerrainLayer()
    {
        return LayerMask.NameToLayer(TERRAIN_LAYER);
    }

    public static  int GetTerrainLayerMask()
    {
        return LayerMask.GetMask(TERRAIN_LAYER);
    }

    public static int GetStructureLayer()
    {
        return LayerMask.NameToLayer(STRUCTURE_LAYER);
    }

    public static  int GetStructureLayerMask()
    {
        return LayerMask.GetMask(STRUCTURE_LAYER);
    }

    public static int GetFurnitureMask()
    {
        int terrainLayer = GetTerrainLayer();
        int structureLayer = GetStructureLayer();
        
        // Example: terrain at index 8 and structure at 9 give 256 | 512 = 768. An unknown name
        // yields index -1, and in C# 1 << -1 shifts by 31, setting the sign bit.
        int terrainLayerMask = 1 << terrainLayer;
        int structureLayerMask = 1 << structureLayer;
        return terrainLayerMask | structureLayerMask;
    }

    public static int GetWaterLayer()
    {
        return LayerMask.NameToLayer(WATER_LAYER);
    }

    public static int GetWaterLayerMask()
    {
        return LayerMask.GetMask(WATER_LAYER);
    }
}

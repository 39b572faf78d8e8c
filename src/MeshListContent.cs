/*
 * App content asset carrying an array of meshes.
 */
using UnityEngine;

public class MeshListContent : AppContent {
    public Mesh[] meshes;
}

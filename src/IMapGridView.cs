/*
 * A grid item view that can be given separate terrain and construction container objects.
 */
using UnityEngine;

public interface IMapGridView : IMapGridCustom
{
    void SetContainer(GameObject terrainContainer, GameObject constructionContainer);
}

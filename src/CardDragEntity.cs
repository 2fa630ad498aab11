/*
 * Plain data holder pairing a card with an index and a 2D position.
 */
using UnityEngine;

public class CardDragEntity
{
    public int currIndex;
    public Vector2 pos;
    public Card currCard;
}

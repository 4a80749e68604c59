/*
 * Construction replaces the puzzle UI's shared data with a new PuzzleData.
 */
using LitJson;

class ActDataPic : ActivityData
{
    public ActDataPic(JsonData json)
        : base(json)
    {
        UIPuzzle.Data = new PuzzleData();
    }
}

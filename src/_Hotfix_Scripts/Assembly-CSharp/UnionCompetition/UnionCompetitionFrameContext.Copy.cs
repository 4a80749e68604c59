/*
 * Copy constructors for a frame context. The first fills _dicTeamRuntimePos with each team
 * runtime's Copy() under the same key. The second reuses the first for another context's teams,
 * then copies that context's frame index and finish flag.
 */
using System.Collections.Generic;

public partial class UnionCompetitionFrameContext
{
    public UnionCompetitionFrameContext(Dictionary<uint, UnionCompetitionFrameTeamRuntime> dicTeamRuntimePos)
    {
        foreach (KeyValuePair<uint, UnionCompetitionFrameTeamRuntime> keyValuePair in dicTeamRuntimePos)
        {
            this._dicTeamRuntimePos.Add(keyValuePair.Key, keyValuePair.Value.Copy());
        }
    }

    public UnionCompetitionFrameContext(UnionCompetitionFrameContext context) : this(context._dicTeamRuntimePos)
    {
        this._frameIndex = context._frameIndex;
        this._competitionFinish = context._competitionFinish;
    }
}

/*
 * Holds one team's client-side state, built from server messages: the base info, a captain model,
 * a runtime-info model and a list of member models. AnalyseServerData fills all of these from a
 * team snapshot, and until it runs GetTeamId returns 0. Notify handlers apply server pushes to the
 * matching members or to the captain. Changes to members and to sides raise
 * OnTeamMemberChangedEvent, and captain changes raise OnCaptainChangedEvent. Map, frame-sync,
 * Update, Reset and Destroy calls are passed down to the runtime model, with Reset and Destroy
 * also going to each member and the captain.
 */
using System;
using System.Collections.Generic;
using pb;
public class UnionCompetitionModelTeam : ModelDataStorer
{
        /// <summary>
        /// Last server snapshot; it stays null until AnalyseServerData runs, so GetTeamBaseInfo
        /// returns null before then.
        /// </summary>
        private UnionCompetitionTeamInfo _unionCompetitionTeamInfo;
        /// <summary>
        /// Updated in place by RegenerateTeamMemberList, so member objects keep their identity
        /// across updates.
        /// </summary>
        private List<UnionCompetitionModelTeamMember> _listMemberList;

        private UnionCompetitionModelTeamCaptain _captainModel;

        private UnionCompetitionModelTeamRuntimeInfo _runtimeInfoModel;
        public event Action OnTeamMemberChangedEvent;
        public event Action OnCaptainChangedEvent;

        public UnionCompetitionModelTeam()
        {
                _captainModel = new UnionCompetitionModelTeamCaptain();
                _runtimeInfoModel = new UnionCompetitionModelTeamRuntimeInfo();
        }

        public UnionCompetitionModelTeamRuntimeInfo RuntimeInfoModel
        {
                get { return _runtimeInfoModel; }
        }

        public UnionCompetitionModelTeamCaptain CaptainModel
        {
                get { return _captainModel; }
        }

        public void AnalyseServerData(int teamIndex, UnionCompetitionTeamInfo unionCompetitionTeamInfo)
        {
                _unionCompetitionTeamInfo = unionCompetitionTeamInfo;

                _captainModel.AnalyseServerData(_unionCompetitionTeamInfo.captain);
                // The team index comes from the caller, while the team id comes from the
                // snapshot's base info.
                _runtimeInfoModel.SetTeamIndex(teamIndex);
                _runtimeInfoModel.SetTeamId(_unionCompetitionTeamInfo.baseInfo.teamId);
                _listMemberList = RegenerateTeamMemberList(_unionCompetitionTeamInfo.teamMemberList);
        }

        public UnionCompetitionTeamBaseInfo GetTeamBaseInfo()
        {
                return _unionCompetitionTeamInfo != null ? _unionCompetitionTeamInfo.baseInfo : null;
        }

        public uint GetTeamId()
        {
                UnionCompetitionTeamBaseInfo info = GetTeamBaseInfo();
                // Returns 0 when there is no base info, the same value the ranking code treats as
                // having no team.
                return (uint)(info != null ? info.teamId : 0);
        }

        /// <summary>
        /// Reuses member models by position. With 5 current and 3 incoming, the first 3 are
        /// re-analysed and the last 2 removed. With 3 current and 5 incoming, 2 new models are
        /// appended and then analysed.
        /// </summary>
        private List<UnionCompetitionModelTeamMember> RegenerateTeamMemberList(List<UnionCompetitionTeamMemberInfo> teamMemberList)
        {
                if (_listMemberList == null)
                        _listMemberList = new List<UnionCompetitionModelTeamMember>();

                int i;
                for (i = 0; i < teamMemberList.Count; i++)
                {
                        UnionCompetitionModelTeamMember model = null;

                        if (i >= _listMemberList.Count)
                        {
                                _listMemberList.Add(model = new UnionCompetitionModelTeamMember());
                        }
                        
                        // Reads the element just appended, or the existing one at this position.
                        model = _listMemberList[i];
                        model.AnalyseServerData(teamMemberList[i]);

                }

                // Here i equals the incoming count, so any extra entries are trimmed from the
                // tail.
                while (_listMemberList.Count > i)
                {
                        _listMemberList.RemoveAt(_listMemberList.Count - 1);
                }

                return _listMemberList;
        }

        public List<UnionCompetitionModelTeamMember> FilterSpecSideMembers(EnumUnionCompetitionShipSide side)
        {
                // Returns a new list on each call, or null if the member list was never filled.
                return _listMemberList != null ? _listMemberList.FindAll(item => item.GetSide() == side) : null;
        }

        /// <summary>
        /// The action runs on every member with this uid, not only the first match.
        /// </summary>
        public void FindMemberDo(uint uid, Action<UnionCompetitionModelTeamMember> action)
        {
                if (_listMemberList != null)
                {
                        for (int i = 0; i < _listMemberList.Count; i++)
                        {
                                if (_listMemberList[i].GetUid() == uid)
                                {
                                        action(_listMemberList[i]);
                                }
                        }
                }
        }

        public void LoopAllMemberDo(Action<UnionCompetitionModelTeamMember> action)
        {
                if (_listMemberList != null)
                {
                        for (int i = 0; i < _listMemberList.Count; i++)
                        {
                                action(_listMemberList[i]);
                        }
                }
        }

        public void HandleUnionCompetitionSwitchSideNotify(UnionCompetitionSwitchSideNotify notify)
        {
                FindMemberDo(notify.uid, (member) => { member.HandleUnionCompetitionSwitchSideNotify(notify); });
                // The event fires even when no member matched the uid.
                if (OnTeamMemberChangedEvent != null) OnTeamMemberChangedEvent();
        }

        public void HandleUnionCompetitionMemberChangedNotify(List<UnionCompetitionTeamMemberInfo> notifyMemberList)
        {
                _listMemberList = RegenerateTeamMemberList(notifyMemberList);
                if (OnTeamMemberChangedEvent != null) OnTeamMemberChangedEvent();
        }

        public void HandleUnionCompetitionCaptainChangedNotify(UnionCompetitionTeamCaptainInfo notifyCaptain)
        {
                _captainModel.AnalyseServerData(notifyCaptain);
                if (OnCaptainChangedEvent != null) OnCaptainChangedEvent();
        }

        public void HandleUnionCompetitionCaptainCommandNotify(UnionCompetitionCaptainCommandNotify notifyCommand)
        {
                // No event is raised for captain commands.
                _captainModel.HandleUnionCompetitionCaptainCommandNotify(notifyCommand);
        }

        public void HandleUnionCompetitionMemberOperationNotify(List<UnionCompetitionMemberOperationResult> notifyResultList)
        {
                for (int i = 0; i < notifyResultList.Count; i++)
                {
                        // The lambda runs synchronously inside FindMemberDo, so it sees the
                        // current value of i.
                        FindMemberDo(notifyResultList[i].uid, (member) => { member.HandleUnionCompetitionMemberOperationNotify(notifyResultList[i]); });
                }
        }

        /// <summary>
        /// Members missing from the dictionary have their result reset, so the dictionary is taken
        /// as the complete latest state.
        /// </summary>
        public void HandleUnionCompetitionMemberOperationResult(Dictionary<uint, bool> latestMemberOperationResult)
        {
                LoopAllMemberDo((member) =>
                {
                        uint memberUid = member.GetUid();
                        if (latestMemberOperationResult.ContainsKey(memberUid))
                        {
                                member.HandleUnionCompetitionMemberOperationResult(latestMemberOperationResult[memberUid]);
                        }
                        else
                        {
                                member.ResetOperationResult();
                        }
                });
        }

        public void Update()
        {
                _runtimeInfoModel.Update();
        }

        public void SetMapModel(UnionCompetitionModelMap mapModel)
        {
                _runtimeInfoModel.SetMapModel(mapModel);
        }

        public void SetTeamRuntimeModel(UnionCompetitionFrameSync frameSyncModel)
        {
                _runtimeInfoModel.SetTeamRuntimeModel(frameSyncModel);
        }

        public UnionCompetitionModelTeamMember GetTeamMember(uint uid)
        {
                UnionCompetitionModelTeamMember resultMember = null;
                // If several members share the uid, the last match wins; the result is null when
                // none match.
                FindMemberDo(uid, (member) => { resultMember = member; });
                return resultMember;
        }

        /// <summary>
        /// Expects the member list to have been filled by AnalyseServerData or a member-changed
        /// notify.
        /// </summary>
        public void Reset()
        {
                for (int i = 0; i < _listMemberList.Count; i++)
                {
                        _listMemberList[i].Reset();
                }

                _captainModel.Reset();
                _runtimeInfoModel.Reset();
        }

        public void Destroy()
        {
                // Like Reset, this walks the member list, so the same precondition applies.
                for (int i = 0; i < _listMemberList.Count; i++)
                {
                        _listMemberList[i].Destroy();
                }

                _captainModel.Destroy();
                _runtimeInfoModel.Destroy();
        }
}

/*
 * Holds one saga-map zone as StageEngine parses it: id, description, hasZone flag, stage count and
 * unlock condition groups. The constructor's unLockConditions argument is stored as
 * unLockConditionGroup.
 */
using System.Collections.Generic;

public class Zone {
    public int zone_id;
    public string description;
    public bool hasZone;
    public int stages;
    public List<UnLockConditionGroup> unLockConditionGroup;

    public Zone(int zone_id, string description, bool hasZone, int stages, List<UnLockConditionGroup> unLockConditions) {

        this.zone_id = zone_id;
        this.description = description;
        this.hasZone = hasZone;
        this.unLockConditionGroup = unLockConditions;
        this.stages = stages;

    }
}

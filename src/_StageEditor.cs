/*
 * At start, marks stages, provinces and areas as cleared through their state DAOs. For each kind
 * it clears one optional id, skipped when zero, plus every id from 1 through its Until value.
 */
using UnityEngine;

public class _StageEditor : MonoBehaviour {
    public int openStageId = 0;
    public int openProvinceId = 0;
    public int openAreaId = 0;

    public int openStageIdUntil = 1;
    public int openProvinceIdUntil = 1;
    public int openAreaIdUntil = 1;

	// Use this for initialization
	void Start () {
        if (openStageId != 0)
        {
            StageStateDao.GetInst().ClearStage(StageDao.GetInst().Get(openStageId));
        }
        // With the default openStageIdUntil of 1, this clears stage 1, and a value of 0 skips the
        // loop. An openStageId of 1 would be cleared twice.
        for (int i = 1; i <= openStageIdUntil; i++)
        {
            StageStateDao.GetInst().ClearStage(StageDao.GetInst().Get(i));
        }

        if (openProvinceId != 0)
        {
            ProvinceStateDao.GetInst().ClearProvince(ProvinceDao.GetInst().Get((EnumProvince)openProvinceId));
        }
        for (int i = 1; i <= openProvinceIdUntil; i++)
        {
            ProvinceStateDao.GetInst().ClearProvince(ProvinceDao.GetInst().Get((EnumProvince)i));
        }

        if (openAreaId != 0)
        {
            AreaStateDao.GetInst().ClearArea(AreaDao.GetInst().Get((EnumArea)openAreaId));
        }
        for (int i = 1; i <= openAreaIdUntil; i++)
        {
            AreaStateDao.GetInst().ClearArea(AreaDao.GetInst().Get((EnumArea)i));
        }
	}
}

using UnityEngine;

// 공용 콜백 델리게이트
public delegate void CBFunc();                      // 인자 없는 콜백 (상점 종료, 연출 종료 등)
public delegate void CBFuncToBool(bool _isOk);      // 구매 결과 콜백 (true = 성공)
public delegate void CBFuncToObject(GameObject _obj); // 오브젝트 전달 콜백 (페이지 드래그 등)

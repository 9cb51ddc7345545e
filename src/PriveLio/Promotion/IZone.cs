using UnityEngine;
using System.Collections.Generic;

namespace PriveLio.Promotion
{
    public interface IZone
    {
        string GetName();
        string GetCondition();
        float GetDelay();
        int GetAdShowLevel();

        bool IsConditionMatch(string condition, bool trigger);
        bool IsStartCondition();
        bool GetOrderLoaded(AdConfiguration conf);

        /// <summary>
        /// Weight에 의한 OrderPicking을 지원한다.
        /// weight 별로 Order의 리스트가 만들어지지 않는 한 이 메소드는 의미가 없음.
        /// 비활성화된 Order는 리턴하지 않는다.
        /// 실패했을 경우에는 null을 리턴한다.
        /// </summary>
        Order PickOrder(AdConfiguration conf, bool loadedOnly);

        /// <summary>
        /// Enabled인 Order를 weight 순으로 정렬하여 전달한다.
        /// 애드셋에서 Order를 순차적으로 patching 하는데 사용된다.
        /// Enabled인 Order가 하나도 없으면 null을 리턴한다.
        /// </summary>
        List<KeyValuePair<Order, float>> GetAllOrders(AdConfiguration conf, bool loadedOnly, AdManager.AdType adType = AdManager.AdType.None);

        void ConsumeOrder();
    }
}

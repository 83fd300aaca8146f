/*
 * Chooses one ColorInfo from the serialized ColorSchema when Init is called, and exposes it as
 * CurrentColorInfo for other objects to read.
 */
using UnityEngine;

namespace Dralavel
{
    public class ColorManager : SingletonMonoBehaviour<ColorManager>
    {
        [SerializeField]
        private ColorSchema colorSchema;
        public ColorInfo CurrentColorInfo { get; private set; }

        protected override void Awake()
        {
            base.Awake();
        }

        /// <summary>
        /// 初回ゲームプレイ時に1回だけ呼ばれることを想定
        /// (他の事前準備よりも先に一番最初に呼ばれる必要あり)
        /// </summary>
        public void Init(int num)
        {
            // Wraps the index into the list's range, so with 5 entries an argument of 7 selects
            // entry 2.
            num %= colorSchema.MaxSchemaCount;
            CurrentColorInfo = colorSchema.colorList[num];
        }
    }
}

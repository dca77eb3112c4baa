/*
 * Maps broadcast command type strings to strategy objects that the constructor builds once.
 * GetStrategy returns the entry for an exact key and throws for any key it does not hold, so every
 * caller asking for the same type gets the same shared instance.
 */
using System;
using System.Collections.Generic;

namespace EllaTec.Codes.Model.Strategy.DealBroadcastCommandStrategy
{
    /// <summary>
    /// 消息广播策略工厂
    /// </summary>
    public class StrategyFactory
    {
        /// <summary>
        /// Keys use the default case-sensitive string comparer, so "SwtSetting" would not match the
        /// swtsetting entry.
        /// </summary>
        private readonly Dictionary<string, IDealBroadcastCommandStrategy> _strategies;

        public StrategyFactory()
        {
            _strategies = new Dictionary<string, IDealBroadcastCommandStrategy>
            {
                { "swtsetting", new Strategy_swtsetting() },
                { "robotsetting", new Strategy_robotsetting() }
            };
        }

        /// <summary>
        /// 获取消息广播策略
        /// </summary>
        /// <exception cref="ArgumentException"></exception>
        public IDealBroadcastCommandStrategy GetStrategy(string type)
        {
            if (_strategies.TryGetValue(type, out var strategy))
            {
                return strategy;
            }
            // An unknown type throws instead of returning null; a null type fails earlier inside
            // TryGetValue with ArgumentNullException.
            throw new ArgumentException("消息广播策略工厂中不存在类型" + type);
        }
    }
}

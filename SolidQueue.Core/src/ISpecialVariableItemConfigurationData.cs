using System;

namespace SolidQueue
{
    /// <summary>
    /// Special Variable like object
    /// </summary>
    public interface ISpecialVariableItemConfigurationData
    {
        /// <summary>
        /// SolidQueueParameters used to store configurations of this object
        /// </summary>
        SolidQueueParameters DataParameters { get; }

        /// <summary>
        /// Convert to json
        /// </summary>
        string ToJson();

        /// <summary>
        /// Import from json
        /// </summary>
        /// <param name="json"></param>
        ISpecialVariableItemConfigurationData FromJson(string json);

        /// <summary>
        /// Return string representation of the currrent object
        /// </summary>
        new string ToString();
    }
}

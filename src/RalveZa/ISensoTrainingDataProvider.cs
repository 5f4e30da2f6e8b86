/*
 * Defines a provider that is initialized with a completion callback and then maps a unit class to
 * a string.
 */
using System;

namespace RalveZa
{
    public interface ISensoTrainingDataProvider
	{
        void Init( Action completeCallback );
        
        string this[ string unitClass ] { get; }
    }
}

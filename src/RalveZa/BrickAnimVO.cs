/*
 * Pairs a brick animation identifier and animator state name with an Action stored as
 * playFunction, all set through the constructor.
 */
using UnityEngine;
using System;

namespace RalveZa
{
    public class BrickAnimVO
    {
        public BrickAnimID id;
        public string stateName;

        public Action playFunction;

        public BrickAnimVO(BrickAnimID id, string stateName, Action playFunction)
        {
            this.id = id;
            this.stateName = stateName;
            this.playFunction = playFunction;
        }
    }
}

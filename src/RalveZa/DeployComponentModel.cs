/*
 * Deploy component that carries only the base fields copied from its VO.
 */
using UnityEngine;

namespace RalveZa {
    public class DeployComponentModel : ComponentModel {

        public DeployComponentModel(DeployComponentVO vo) : base(vo) { }

    }
}

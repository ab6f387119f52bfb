/*
 * Holds one unit's combat and movement numbers in mutable fields, set by the constructor and
 * exposed through read-write properties. Two text forms are built from them: a full list and a
 * shorter one with only the attack and defense lines. The attack range also feeds two computed
 * properties at the end that turn it into a minimum and a maximum range.
 */
using System;

namespace TurnBasedStrategy.Units
{
    public class Stats
    {
        // Weapon and armor stats
        private int attack;
        private int defense;
        private int specialDefense;
        private int hitRate;


        // Unit personal stats
        private int maxHealth;
        private int agility;


        // Unit tactical status
        private int movement;
        private MovementType movementType;

        private int attackRange;

        /// <summary>
        /// All arguments but the last are ints and are assigned by position, so swapping two of
        /// them still compiles; movementType comes after attackRange here.
        /// </summary>
        public Stats(int attack, int defense, int specialDefense, int hitRate, int maxHealth, int agility, int movement, int attackRange, MovementType movementType)
        {
            this.attack = attack;
            this.defense = defense;
            this.specialDefense = specialDefense;
            this.hitRate = hitRate;
            this.maxHealth = maxHealth;
            this.agility = agility;
            this.movement = movement;
            this.attackRange = attackRange;
            this.movementType = movementType;
        }

        /// <summary>
        /// Lists every stat except movement type, one per line, and shows maxHealth under the HP
        /// label.
        /// </summary>
        public override string ToString()
        {
            return "Attack: " + attack + "\nAgility: " + agility + "\nDefense: " + defense + "\nSpecial Def.: " + specialDefense + "\nHit Rate: " + hitRate + "\nHP: " + maxHealth + "\nMovement: " + movement + "\nAttack Range: " + attackRange;
        }

        /// <summary>
        /// Gives only the first four lines of ToString; Unit pairs it with its own second part,
        /// which shows current HP out of the maximum.
        /// </summary>
        public String toString1()
        {
            return "Attack: " + attack + "\nAgility: " + agility + "\nDefense: " + defense + "\nSpecial Def.: " + specialDefense;
        }

        public MovementType MovementType
        {
            get { return movementType; }
            set { movementType = value; }
        }

        public int Attack
        {
            get { return attack; }
            set { attack = value; }
        }

        public int Defense
        {
            get { return defense; }
            set { defense = value; }
        }

        public int SpecialDefense
        {
            get { return specialDefense; }
            set { specialDefense = value; }
        }

        public int HitRate
        {
            get { return hitRate; }
            set { hitRate = value; }
        }

        public int MaxHealth
        {
            get { return maxHealth; }
            set { maxHealth = value; }
        }

        public int Agility
        {
            get { return agility; }
            set { agility = value; }
        }

        public int Movement
        {
            get { return movement; }
            set { movement = value; }
        }

        public int AttackRange
        {
            get { return attackRange; }
            set { attackRange = value; }
        }

        /// <summary>
        /// The minimum equals attackRange only for 2 and 3 and is 1 otherwise, so attackRange 1
        /// gives 1, and attackRange 0 or 4 also gives 1.
        /// </summary>
        public int MinAttackRange { get { switch (attackRange)
        {
            default:
                return 1;
            case 2:
                return 2;
            case 3:
                return 3;
        }
        } }

        /// <summary>
        /// Same mapping as MinAttackRange up to attackRange 3, so both return 3 for attackRange 3;
        /// anything above 3 is its own maximum, so attackRange 4 gives 4.
        /// </summary>
        public int MaxAttackRange { get { switch (attackRange)
        {
            default:
                // Clamps at 1, so an attackRange of 0 or below still gives a maximum of 1, and
                // values above 3 pass through unchanged, so 5 gives 5.
                return Math.Max(1, attackRange);
            case 2:
                return 2;
            case 3:
                return 3;
        }
        } }
    }
}

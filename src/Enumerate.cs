using UnityEngine;

//numeration pour envoyer un popup à plusieurs boutons
public enum _buttonID{SINGLE_CHOICE , CHOICE_ONE , CHOICE_TWO};

//numeration pour les type de popUps
public enum _windowsType{QUESTION, INFORMATION, INPUT, SPECIFIC };

//Numeration pour les couleurs en SearchAndBuild
public enum _color{RED, BLUE, GREEN, YELLOW, RED_YELLOW, RED_GREEN, BLUE_YELLOW, BLUE_GREEN};

//Numeration pour les emplacements des meilleurs scores sur le serveur
public enum _topScoreType{NORMALMODE_SCORE, HARDMODE_SCORE};

// HttpUtil and ImportFromDLL are 009_ObviNor's (ObviNor.Common); the part's own types in namespace ZalneZo come first.
global using ObviNor.Common;
